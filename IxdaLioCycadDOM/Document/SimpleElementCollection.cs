namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;

	#endregion

	/// <summary>
	/// An ordered list of elements. Used as a plain working list by the tools and functions, and
	/// (through <see cref="ElementCollection"/>) as the element list of a page.
	/// </summary>
	[Description("An ordered list of elements.")]
	public class SimpleElementCollection : BaseObjectCollection, ICloneable
	{
		#region Construction

		/// <summary>
		/// Creates an empty list.
		/// </summary>
		public SimpleElementCollection()
		{
		}

		/// <summary>
		/// Creates a list holding one element.
		/// </summary>
		public SimpleElementCollection(Element element)
		{
			if (element != null)
				this.Add(element);
		}

		/// <summary>
		/// Creates a list holding the elements of the given collection.
		/// </summary>
		public SimpleElementCollection(ICollection elements)
		{
			this.AddRange(elements);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the element at the given index.
		/// </summary>
		public Element this[int index]
		{
			get { return (Element)this.List[index]; }
			set { this.List[index] = value; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Adds an element at the end of the list.
		/// </summary>
		public void Add(Element element)
		{
			this.List.Add(element);
		}

		/// <summary>
		/// Adds the elements of the given collection (non-elements are skipped).
		/// </summary>
		public void AddRange(object elements)
		{
			ICollection collection = elements as ICollection;
			if (collection == null)
			{
				Element element = elements as Element;
				if (element != null)
					this.Add(element);
				return;
			}
			foreach (object item in new ArrayList(collection))
			{
				Element element = item as Element;
				if (element != null)
					this.Add(element);
			}
		}

		/// <summary>
		/// Inserts an element at the given index.
		/// </summary>
		public void Insert(int index, Element element)
		{
			this.List.Insert(index, element);
		}

		/// <summary>
		/// Removes the element from the list (nothing happens if it is not in it).
		/// </summary>
		public void Remove(Element element)
		{
			if (this.List.Contains(element))
				this.List.Remove(element);
		}

		/// <summary>
		/// Gets whether the element is in the list.
		/// </summary>
		public bool Contains(Element element)
		{
			return this.List.Contains(element);
		}

		/// <summary>
		/// Gets the index of the element in the list, or -1.
		/// </summary>
		public int IndexOf(Element element)
		{
			return this.List.IndexOf(element);
		}

		/// <summary>
		/// Moves the element to the given index (its z-order place in a container's list). The
		/// element stays in the list: one Refresh event is raised for the whole list.
		/// </summary>
		public void Move(Element element, int index)
		{
			int current = this.IndexOf(element);
			if (current < 0)
				throw new ArgumentException("The element is not in the list.", "element");
			if (index < 0)
				index = 0;
			if (index > this.Count - 1)
				index = this.Count - 1;
			if (index == current)
				return;
			this.OnCollectionChanging(new System.ComponentModel.CollectionChangeEventArgs(System.ComponentModel.CollectionChangeAction.Refresh, null));
			this.InnerList.RemoveAt(current);
			this.InnerList.Insert(index, element);
			this.OnElementMoved(element, current, index);
			this.OnCollectionChanged(new System.ComponentModel.CollectionChangeEventArgs(System.ComponentModel.CollectionChangeAction.Refresh, null));
		}

		/// <summary>
		/// Called after <see cref="Move"/> changed the place of an element.
		/// </summary>
		protected virtual void OnElementMoved(Element element, int oldIndex, int newIndex)
		{
		}

		/// <summary>
		/// Returns a new plain list holding the same elements.
		/// </summary>
		public object Clone()
		{
			SimpleElementCollection copy = new SimpleElementCollection();
			foreach (Element element in this.InnerList)
				copy.InnerList.Add(element);
			return copy;
		}

		/// <summary>
		/// Returns an enumerator over the elements.
		/// </summary>
		public new IEnumerator<Element> GetEnumerator()
		{
			foreach (Element element in new ArrayList(this.InnerList))
				yield return element;
		}

		#endregion

		#region CollectionBase Overrides

		protected override void OnValidate(object value)
		{
			base.OnValidate(value);
			if (!(value is Element))
				throw new ArgumentException("Only elements can be added to an element collection.", "value");
		}

		#endregion
	}
}
