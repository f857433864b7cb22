namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System;
	using System.Collections;
	using System.ComponentModel;

	#endregion

	/// <summary>
	/// One entry of a property table: a property name and the object it belongs to, given by
	/// the object's identity in a document.
	/// </summary>
	public class PropertySpec
	{
		private string name;
		private Document owner;
		private Guid guido;

		/// <summary>
		/// Creates an entry for the named property of the object with the identity.
		/// </summary>
		public PropertySpec(string name, Document owner, Guid guido)
		{
			this.name = name;
			this.owner = owner;
			this.guido = guido;
		}

		/// <summary>Gets the property name.</summary>
		public string Name { get { return this.name; } }
		/// <summary>Gets the document holding the object.</summary>
		public Document Owner { get { return this.owner; } }
		/// <summary>Gets the identity of the object.</summary>
		public Guid Guido { get { return this.guido; } }
	}

	/// <summary>
	/// The entries of a property table, found by property name.
	/// </summary>
	public class PropertySpecCollection : CollectionBase
	{
		/// <summary>Gets the entry at the index.</summary>
		public PropertySpec this[int index]
		{
			get { return (PropertySpec)this.List[index]; }
		}

		/// <summary>Adds an entry.</summary>
		public int Add(PropertySpec spec)
		{
			return this.List.Add(spec);
		}

		/// <summary>Returns the index of the entry with the property name, or -1.</summary>
		public int IndexOf(string name)
		{
			for (int i = 0; i < this.Count; i++)
			{
				if (this[i].Name == name)
					return i;
			}
			return -1;
		}
	}

	/// <summary>
	/// A table of properties of several objects shown in one property grid; editors find the
	/// edited object through the entry's owner and identity.
	/// </summary>
	[Description("A table of properties of several objects.")]
	public class PropertyTable
	{
		private PropertySpecCollection properties = new PropertySpecCollection();

		/// <summary>
		/// Gets the entries of the table.
		/// </summary>
		public PropertySpecCollection Properties
		{
			get { return this.properties; }
		}
	}

	/// <summary>
	/// A property table that stands for one item in a property grid.
	/// </summary>
	public class PropertySpecItem : PropertyTable
	{
	}
}
