namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System;
	using System.Collections;

	#endregion

	/// <summary>
	/// A list of element points that belong to one element: adding a point makes the element its
	/// owner.
	/// </summary>
	[Serializable]
	public class ElementPointCollection : CollectionBase
	{
		private Element owner;

		/// <summary>
		/// Creates an empty list of points without owner.
		/// </summary>
		public ElementPointCollection()
		{
		}

		/// <summary>
		/// Creates an empty list of points of the element.
		/// </summary>
		public ElementPointCollection(Element owner)
		{
			this.owner = owner;
		}

		/// <summary>
		/// Enumerates the points.
		/// </summary>
		public new System.Collections.Generic.IEnumerator<ElementPoint> GetEnumerator()
		{
			foreach (ElementPoint point in this.InnerList)
				yield return point;
		}

		/// <summary>
		/// Gets the element the points belong to.
		/// </summary>
		public Element Owner
		{
			get { return this.owner; }
		}

		/// <summary>
		/// Gets the point at the index.
		/// </summary>
		public ElementPoint this[int index]
		{
			get { return (ElementPoint)this.List[index]; }
		}

		/// <summary>
		/// Adds a point.
		/// </summary>
		public void Add(ElementPoint point)
		{
			if (point == null)
				throw new ArgumentNullException("point");
			this.List.Add(point);
		}

		/// <summary>
		/// Gets whether the list holds the point.
		/// </summary>
		public bool Contains(ElementPoint point)
		{
			return this.List.Contains(point);
		}

		/// <summary>
		/// Gets the index of the point, or -1.
		/// </summary>
		public int IndexOf(ElementPoint point)
		{
			return this.List.IndexOf(point);
		}

		/// <summary>
		/// Removes the point.
		/// </summary>
		public void Remove(ElementPoint point)
		{
			if (this.List.Contains(point))
				this.List.Remove(point);
		}

		/// <summary>
		/// Makes the owner the owner of an added point.
		/// </summary>
		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete(index, value);
			if (this.owner != null)
				((ElementPoint)value).Owner = this.owner;
		}

		/// <summary>
		/// Only element points may be added.
		/// </summary>
		protected override void OnValidate(object value)
		{
			base.OnValidate(value);
			if (!(value is ElementPoint))
				throw new ArgumentException("Only element points can be added.", "value");
		}
	}

	/// <summary>
	/// The control points of an element.
	/// </summary>
	[Serializable]
	public class ControlPointCollection : ElementPointCollection
	{
		/// <summary>
		/// Creates an empty list without owner.
		/// </summary>
		public ControlPointCollection()
		{
		}

		/// <summary>
		/// Creates an empty list of control points of the element.
		/// </summary>
		public ControlPointCollection(Element owner)
			: base(owner)
		{
		}
	}

	/// <summary>
	/// The connection points of an element, found by index or by name.
	/// </summary>
	[Serializable]
	public class ConnectionPointCollection : CollectionBase
	{
		private Element owner;

		/// <summary>
		/// Creates an empty list of connection points without owner.
		/// </summary>
		public ConnectionPointCollection()
		{
		}

		/// <summary>
		/// Creates an empty list of connection points of the element.
		/// </summary>
		public ConnectionPointCollection(Element owner)
		{
			this.owner = owner;
		}

		/// <summary>
		/// Enumerates the points.
		/// </summary>
		public new System.Collections.Generic.IEnumerator<ConnectionPoint> GetEnumerator()
		{
			foreach (ConnectionPoint point in this.InnerList)
				yield return point;
		}

		/// <summary>
		/// Gets the element the points belong to.
		/// </summary>
		public Element Owner
		{
			get { return this.owner; }
		}

		/// <summary>
		/// Gets the point at the index.
		/// </summary>
		public ConnectionPoint this[int index]
		{
			get { return (ConnectionPoint)this.List[index]; }
		}

		/// <summary>
		/// Gets the first point of the name, or null.
		/// </summary>
		public ConnectionPoint this[string name]
		{
			get
			{
				foreach (ConnectionPoint point in this.List)
				{
					if (point.Name == name)
						return point;
				}
				return null;
			}
		}

		/// <summary>
		/// Adds a point and makes the owner its owner.
		/// </summary>
		public void Add(ConnectionPoint point)
		{
			if (point == null)
				throw new ArgumentNullException("point");
			this.List.Add(point);
		}

		/// <summary>
		/// Inserts a point at the index.
		/// </summary>
		public void Insert(int index, ConnectionPoint point)
		{
			if (point == null)
				throw new ArgumentNullException("point");
			this.List.Insert(index, point);
		}

		/// <summary>
		/// Gets whether the list holds the point.
		/// </summary>
		public bool Contains(ConnectionPoint point)
		{
			return this.List.Contains(point);
		}

		/// <summary>
		/// Gets whether the list holds a point of the name.
		/// </summary>
		public bool Contains(string name)
		{
			return this[name] != null;
		}

		/// <summary>
		/// Gets the index of the point, or -1.
		/// </summary>
		public int IndexOf(ConnectionPoint point)
		{
			return this.List.IndexOf(point);
		}

		/// <summary>
		/// Removes the point; the connectors glued to it come off.
		/// </summary>
		public void Remove(ConnectionPoint point)
		{
			if (this.List.Contains(point))
				this.List.Remove(point);
		}

		/// <summary>
		/// Makes the owner the owner of an added point.
		/// </summary>
		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete(index, value);
			if (this.owner != null)
				((ConnectionPoint)value).Owner = this.owner;
		}

		/// <summary>
		/// Ungleues the connectors of a removed point.
		/// </summary>
		protected override void OnRemoveComplete(int index, object value)
		{
			base.OnRemoveComplete(index, value);
			ConnectionPoint point = (ConnectionPoint)value;
			for (int i = point.ConnectionsCount - 1; i >= 0; i--)
				point.Connections[i].ConnectedTo = null;
		}

		/// <summary>
		/// Ungleues the connectors of all points before they are removed.
		/// </summary>
		protected override void OnClear()
		{
			foreach (ConnectionPoint point in this.List)
			{
				for (int i = point.ConnectionsCount - 1; i >= 0; i--)
					point.Connections[i].ConnectedTo = null;
			}
			base.OnClear();
		}

		/// <summary>
		/// Only connection points may be added.
		/// </summary>
		protected override void OnValidate(object value)
		{
			base.OnValidate(value);
			if (!(value is ConnectionPoint))
				throw new ArgumentException("Only connection points can be added.", "value");
		}
	}

	/// <summary>
	/// The plug points (connector ends) of an element.
	/// </summary>
	[Serializable]
	public class PlugPointCollection : ElementPointCollection
	{
		/// <summary>
		/// Creates an empty list of plug points of the element.
		/// </summary>
		public PlugPointCollection(Element owner)
			: base(owner)
		{
		}

		/// <summary>
		/// Gets the point at the index.
		/// </summary>
		public new PlugPoint this[int index]
		{
			get { return (PlugPoint)this.List[index]; }
		}

		/// <summary>
		/// Enumerates the points.
		/// </summary>
		public new System.Collections.Generic.IEnumerator<PlugPoint> GetEnumerator()
		{
			foreach (PlugPoint point in this.InnerList)
				yield return point;
		}

		/// <summary>
		/// Gets the first point of the given end, or null.
		/// </summary>
		public PlugPoint Find(PlugPointType type)
		{
			foreach (PlugPoint point in this.InnerList)
			{
				if (point.Type == type)
					return point;
			}
			return null;
		}

		/// <summary>
		/// Only plug points may be added.
		/// </summary>
		protected override void OnValidate(object value)
		{
			base.OnValidate(value);
			if (!(value is PlugPoint))
				throw new ArgumentException("Only plug points can be added.", "value");
		}
	}

	/// <summary>
	/// The plug points glued to a connection point.
	/// </summary>
	[Serializable]
	public class ConnectionCollection : CollectionBase
	{
		private ConnectionPoint connectionPoint;

		/// <summary>
		/// Creates the list of plug points glued to the connection point.
		/// </summary>
		public ConnectionCollection(ConnectionPoint connectionPoint)
		{
			this.connectionPoint = connectionPoint;
		}

		/// <summary>
		/// Gets the connection point.
		/// </summary>
		public ConnectionPoint ConnectionPoint
		{
			get { return this.connectionPoint; }
		}

		/// <summary>
		/// Gets the plug point at the index.
		/// </summary>
		public PlugPoint this[int index]
		{
			get { return (PlugPoint)this.List[index]; }
		}

		/// <summary>
		/// Enumerates the plug points.
		/// </summary>
		public new System.Collections.Generic.IEnumerator<PlugPoint> GetEnumerator()
		{
			foreach (PlugPoint point in this.InnerList)
				yield return point;
		}

		/// <summary>
		/// Gets whether the plug point is glued here.
		/// </summary>
		public bool Contains(PlugPoint plugPoint)
		{
			return this.List.Contains(plugPoint);
		}

		/// <summary>
		/// Ungleues the plug point from the connection point.
		/// </summary>
		public void Remove(PlugPoint plugPoint)
		{
			if (plugPoint != null && this.List.Contains(plugPoint) && plugPoint.ConnectedTo == this.connectionPoint)
				plugPoint.ConnectedTo = null;
			else if (this.List.Contains(plugPoint))
				this.List.Remove(plugPoint);
		}

		/// <summary>
		/// Records a glued plug point (called by the plug point).
		/// </summary>
		internal void AddInternal(PlugPoint plugPoint)
		{
			if (!this.List.Contains(plugPoint))
				this.List.Add(plugPoint);
		}

		/// <summary>
		/// Forgets a plug point (called by the plug point).
		/// </summary>
		internal void RemoveInternal(PlugPoint plugPoint)
		{
			if (this.List.Contains(plugPoint))
				this.List.Remove(plugPoint);
		}
	}
}
