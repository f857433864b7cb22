namespace IxdaLio.Utility
{
	using System;
	using System.Collections;
	using System.ComponentModel;

	/// <summary>
	/// Referenced Object Table class. The objects of one folder already saved or loaded, by ID.
	/// </summary>
	[
	Description("Referenced Object Table class.")
	]
	public sealed class ReferencedObjectTable
	{
		/// <summary>
		/// The objects by their ID.
		/// </summary>
		[
		Description("The objects by their ID.")
		]
		private Hashtable objects = new Hashtable();

		/// <summary>
		/// Adds an object to the table, replacing an object of the same ID.
		/// </summary>
		[
		Description("Adds an object to the table, replacing an object of the same ID.")
		]
		public void AddObject(Guid objectId, object instance)
		{
			this.objects[objectId] = instance;
		}

		/// <summary>
		/// Determines if an object ID is in the table.
		/// </summary>
		[
		Description("Determines if an object ID is in the table.")
		]
		public bool ContainsObject(Guid objectId)
		{
			return this.objects.ContainsKey(objectId);
		}

		/// <summary>
		/// Gets the object of an ID (null if absent).
		/// </summary>
		[
		Description("Gets the object of an ID (null if absent).")
		]
		public object GetObject(Guid objectId)
		{
			return this.objects[objectId];
		}
	} // class ReferencedObjectTable
} // Namespace
