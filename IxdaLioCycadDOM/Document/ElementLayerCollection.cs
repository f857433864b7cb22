namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System;
	using System.Collections;
	using System.ComponentModel;
	using IxdaLio.Serialization;

	#endregion

	/// <summary>
	/// The layers an element belongs to. Layers are kept by identity, so a list read from a file
	/// finds its layers on the element's page when it is first used.
	/// </summary>
	[Description("The layers an element belongs to.")]
	public class ElementLayerCollection : ICollection, IInlineSerialization
	{
		#region Private Data Members

		private Element owner;
		private ArrayList layerIds = new ArrayList();
		private bool deserializing;

		#endregion

		#region Construction

		/// <summary>
		/// Creates the (empty) layer list of an element.
		/// </summary>
		public ElementLayerCollection(Element owner)
		{
			this.owner = owner;
		}

		/// <summary>
		/// Creates a layer list that is about to be read from an archive; set <see cref="Owner"/>
		/// afterwards.
		/// </summary>
		protected ElementLayerCollection(StructuredDeserializationArchive archive)
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the element whose layers these are.
		/// </summary>
		[Browsable(false)]
		public Element Owner
		{
			get { return this.owner; }
			internal set { this.owner = value; }
		}

		/// <summary>
		/// Gets the number of layers of the element that exist on its page.
		/// </summary>
		public int Count
		{
			get { return this.Resolve().Count; }
		}

		/// <summary>
		/// Gets the layer at the index.
		/// </summary>
		public Layer this[int index]
		{
			get { return (Layer)this.Resolve()[index]; }
		}

		/// <summary>
		/// Gets whether the element is shown: it is on no layer, or on at least one visible one.
		/// </summary>
		[Browsable(false)]
		public bool Visible
		{
			get
			{
				ArrayList layers = this.Resolve();
				if (layers.Count == 0)
					return true;
				foreach (Layer layer in layers)
				{
					if (layer.Visible)
						return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Gets whether the element is locked by a locked layer.
		/// </summary>
		[Browsable(false)]
		public bool Locked
		{
			get
			{
				foreach (Layer layer in this.Resolve())
				{
					if (layer.Locked)
						return true;
				}
				return false;
			}
		}

		public bool Deserializing
		{
			get { return this.deserializing; }
			set { this.deserializing = value; }
		}

		bool ICollection.IsSynchronized
		{
			get { return false; }
		}

		object ICollection.SyncRoot
		{
			get { return this; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Puts the element on the layer.
		/// </summary>
		public void Add(Layer layer)
		{
			if (layer == null)
				throw new ArgumentNullException("layer");
			if (!this.layerIds.Contains(layer.ObjectId))
				this.layerIds.Add(layer.ObjectId);
			layer.Invalidate();
		}

		/// <summary>
		/// Takes the element off the layer.
		/// </summary>
		public void Remove(Layer layer)
		{
			if (layer != null && this.layerIds.Contains(layer.ObjectId))
			{
				this.layerIds.Remove(layer.ObjectId);
				layer.Invalidate();
			}
		}

		/// <summary>
		/// Gets whether the element is on the layer.
		/// </summary>
		public bool Contains(Layer layer)
		{
			return layer != null && this.layerIds.Contains(layer.ObjectId);
		}

		/// <summary>
		/// Takes the element off every layer.
		/// </summary>
		public void Clear()
		{
			this.layerIds.Clear();
		}

		/// <summary>
		/// Copies the memberships of another list (used when an element is cloned).
		/// </summary>
		public void CopyFrom(ElementLayerCollection source)
		{
			this.layerIds = new ArrayList(source.layerIds);
		}

		public void CopyTo(Array array, int index)
		{
			this.Resolve().CopyTo(array, index);
		}

		public IEnumerator GetEnumerator()
		{
			return this.Resolve().GetEnumerator();
		}

		/// <summary>
		/// Finds the layers on the owner's page.
		/// </summary>
		private ArrayList Resolve()
		{
			ArrayList result = new ArrayList();
			Page page = this.owner == null ? null : this.owner.Page;
			if (page == null)
				return result;
			foreach (Layer layer in page.Layers)
			{
				if (this.layerIds.Contains(layer.ObjectId))
					result.Add(layer);
			}
			return result;
		}

		public override string ToString()
		{
			ArrayList names = new ArrayList();
			foreach (Layer layer in this.Resolve())
				names.Add(layer.Name);
			return string.Join(", ", (string[])names.ToArray(typeof(string)));
		}

		#endregion

		#region IInlineSerialization

		/// <summary>
		/// Writes the identities of the layers.
		/// </summary>
		public void Serialize(StructuredSerializationArchive archive)
		{
			archive.WriteVersion(1, 0, 0, 0);
			archive.Write(this.layerIds.Count);
			foreach (Guid id in this.layerIds)
				archive.Write(id);
		}

		/// <summary>
		/// Reads what <see cref="Serialize"/> wrote.
		/// </summary>
		public void Deserialize(StructuredDeserializationArchive archive)
		{
			archive.ReadVersion(1, 0, 0, 0);
			this.layerIds.Clear();
			int count = archive.ReadInt32();
			for (int i = 0; i < count; i++)
				this.layerIds.Add(archive.ReadGuid());
		}

		#endregion
	}
}
