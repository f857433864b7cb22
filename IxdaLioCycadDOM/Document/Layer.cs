namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using IxdaLio.CycadDOM.Actions;
	using IxdaLio.Serialization;

	#endregion

	/// <summary>
	/// A layer of a page: a named set of elements that is shown or hidden and locked together.
	/// An element belongs to the layers in its <see cref="Element.Layers"/>.
	/// </summary>
	[Description("A layer of a page.")]
	public class Layer : BaseObject
	{
		#region Private Data Members

		private Page page;
		private bool visible;
		private bool locked;

		#endregion

		#region Construction

		/// <summary>
		/// Creates a visible, unlocked layer.
		/// </summary>
		public Layer()
		{
		}

		/// <summary>
		/// Creates a visible, unlocked layer of the given name.
		/// </summary>
		public Layer(string name)
		{
			this.Name = name;
		}

		/// <summary>
		/// Creates a layer that is about to be read from an archive.
		/// </summary>
		protected Layer(StructuredDeserializationArchive archive)
			: base(archive)
		{
		}

		protected override void InitializeToDefaultValues()
		{
			base.InitializeToDefaultValues();
			this.visible = true;
			this.locked = false;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the page of the layer.
		/// </summary>
		[Browsable(false)]
		public Page Page
		{
			get { return this.page; }
		}

		/// <summary>
		/// Gets or sets whether the elements of the layer are shown.
		/// </summary>
		[Category("Behavior")]
		[Description("Whether the elements of the layer are shown.")]
		public bool Visible
		{
			get { return this.visible; }
			set
			{
				if (this.visible != value)
				{
					this.RaisePropertyChangingEvent("Visible");
					this.visible = value;
					this.RaisePropertyChangedEvent("Visible");
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the elements of the layer are locked against editing.
		/// </summary>
		[Category("Behavior")]
		[Description("Whether the elements of the layer are locked against editing.")]
		public bool Locked
		{
			get { return this.locked; }
			set
			{
				if (this.locked != value)
				{
					this.RaisePropertyChangingEvent("Locked");
					this.locked = value;
					this.RaisePropertyChangedEvent("Locked");
				}
			}
		}

		/// <summary>
		/// Gets the elements of the page that belong to the layer, in z-order.
		/// </summary>
		[Browsable(false)]
		public SimpleElementCollection Elements
		{
			get
			{
				SimpleElementCollection result = new SimpleElementCollection();
				if (this.page == null)
					return result;
				foreach (Element element in this.page.Elements)
				{
					if (element.Layers.Contains(this))
						result.Add(element);
				}
				return result;
			}
		}

		/// <summary>
		/// The page hears the layer's property changes next.
		/// </summary>
		protected override BaseObject ParentObject
		{
			get { return this.page; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Asks the views to repaint the elements of the layer.
		/// </summary>
		public void Invalidate()
		{
			Document document = this.page == null ? null : this.page.Document;
			if (document != null && document.Application != null)
				document.Application.OnDiagramObjectInvalidated(this);
		}

		internal void SetPage(Page value)
		{
			this.page = value;
		}

		protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		{
			base.CloneInternals(shallowCopy, resetNontransferableData);
			Layer copy = (Layer)shallowCopy;
			copy.visible = this.visible;
			copy.locked = this.locked;
		}

		protected override void SerializeData(StructuredSerializationArchive archive)
		{
			base.SerializeData(archive);
			archive.WriteVersion(1, 0, 0, 0);
			archive.Write(this.visible);
			archive.Write(this.locked);
		}

		protected override void DeserializeData(StructuredDeserializationArchive archive)
		{
			base.DeserializeData(archive);
			archive.ReadVersion(1, 0, 0, 0);
			this.visible = archive.ReadBoolean();
			this.locked = archive.ReadBoolean();
		}

		#endregion
	}

	/// <summary>
	/// The layers of a page.
	/// </summary>
	[Description("The layers of a page.")]
	public class LayerCollection : BaseObjectCollection
	{
		private Page owner;

		/// <summary>
		/// Creates the layer list of the page.
		/// </summary>
		public LayerCollection(Page owner)
		{
			this.owner = owner;
		}

		/// <summary>Gets the layer at the index.</summary>
		public Layer this[int index]
		{
			get { return (Layer)this.List[index]; }
		}

		/// <summary>Gets the layer of the name, or null.</summary>
		public Layer this[string name]
		{
			get
			{
				foreach (Layer layer in this.InnerList)
				{
					if (layer.Name == name)
						return layer;
				}
				return null;
			}
		}

		/// <summary>Adds a layer.</summary>
		public void Add(Layer layer)
		{
			this.List.Add(layer);
		}

		/// <summary>Removes a layer (its elements stay on the page).</summary>
		public void Remove(Layer layer)
		{
			if (this.List.Contains(layer))
				this.List.Remove(layer);
		}

		/// <summary>Gets whether the layer is in the list.</summary>
		public bool Contains(Layer layer)
		{
			return this.List.Contains(layer);
		}

		/// <summary>Gets the index of the layer, or -1.</summary>
		public int IndexOf(Layer layer)
		{
			return this.List.IndexOf(layer);
		}

		/// <summary>Returns an enumerator over the layers.</summary>
		public new IEnumerator<Layer> GetEnumerator()
		{
			foreach (Layer layer in new ArrayList(this.InnerList))
				yield return layer;
		}

		protected override void OnValidate(object value)
		{
			base.OnValidate(value);
			if (!(value is Layer))
				throw new ArgumentException("Only layers can be added to a layer collection.", "value");
		}

		protected override void OnObjectAdded(object value)
		{
			((Layer)value).SetPage(this.owner);
			ActionJournal journal = this.owner.Journal;
			if (journal != null)
				journal.RecordItemChange(this, value, this.IndexOf((Layer)value), true, "Layer");
		}

		protected override void OnRemove(int index, object value)
		{
			ActionJournal journal = this.owner.Journal;
			if (journal != null)
				journal.RecordItemChange(this, value, index, false, "Layer");
			base.OnRemove(index, value);
		}

		protected override void OnObjectRemoved(object value)
		{
			Layer layer = (Layer)value;
			foreach (Element element in this.owner.Elements)
				element.Layers.Remove(layer);
			layer.SetPage(null);
		}
	}
}
