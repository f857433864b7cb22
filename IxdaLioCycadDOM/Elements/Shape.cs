namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System;
	using System.Collections;
	using System.Drawing;
	using IxdaLio.CycadDOM.Geometry2D;
	using IxdaLio.Serialization;

	#endregion

	/// <summary>
	/// One part of a combined shape: a copy of an element, or a plain frame.
	/// </summary>
	public class ShapePrimitive
	{
		private Element element;

		/// <summary>
		/// Creates a frame part of the shape at the rectangle (relative to the shape's frame).
		/// </summary>
		public ShapePrimitive(Shape owner, Rectangle2D bounds)
		{
			ElementRectangle frame = new ElementRectangle(bounds);
			frame.Style.FillProperties.Type = FillType.NoFill;
			this.element = frame;
		}

		/// <summary>
		/// Creates a part of the shape showing the element.
		/// </summary>
		public ShapePrimitive(Shape owner, Element element)
		{
			if (element == null)
				throw new ArgumentNullException("element");
			this.element = element;
		}

		/// <summary>Gets the element the part shows.</summary>
		public Element Element
		{
			get { return this.element; }
		}

		/// <summary>Gets or sets the opacity of the part.</summary>
		public float Opacity
		{
			get { return this.element.Opacity; }
			set { this.element.Opacity = value; }
		}
	}

	/// <summary>
	/// The parts of a combined shape (a view of the shape's elements).
	/// </summary>
	public class ShapePrimitiveCollection : IEnumerable
	{
		private Shape owner;

		internal ShapePrimitiveCollection(Shape owner)
		{
			this.owner = owner;
		}

		/// <summary>Gets the number of parts.</summary>
		public int Count
		{
			get { return this.owner.Elements.Count; }
		}

		/// <summary>Gets the part at the index.</summary>
		public ShapePrimitive this[int index]
		{
			get { return new ShapePrimitive(this.owner, this.owner.Elements[index]); }
		}

		/// <summary>Adds a part (its element goes into the shape).</summary>
		public void Add(ShapePrimitive primitive)
		{
			if (primitive == null)
				throw new ArgumentNullException("primitive");
			this.owner.AddElement(primitive.Element);
		}

		/// <summary>Enumerates the parts.</summary>
		public IEnumerator GetEnumerator()
		{
			ArrayList parts = new ArrayList();
			for (int i = 0; i < this.Count; i++)
				parts.Add(this[i]);
			return parts.GetEnumerator();
		}
	}

	/// <summary>
	/// A shape combined from copies of elements (or plain frames), moved, scaled and drawn as
	/// one element.
	/// </summary>
	[Serializable]
	public class Shape : ElementContainer, IDisposable
	{
		[NonSerialized]
		private ShapePrimitiveCollection primitives;


		/// <summary>Creates an empty shape.</summary>
		public Shape()
			: base()
		{
		}

		/// <summary>Creates a shape that is about to be read from an archive.</summary>
		protected Shape(StructuredDeserializationArchive archive)
			: base(archive)
		{
		}

		/// <summary>
		/// Gets the parts of the shape.
		/// </summary>
		public ShapePrimitiveCollection Primitives
		{
			get
			{
				if (this.primitives == null)
				{
					this.primitives = new ShapePrimitiveCollection(this);
				}
				return this.primitives;
			}
		}

		/// <summary>Gets the name of the kind.</summary>
		public override string FriendlyTypeName
		{
			get { return "Shape"; }
		}

		/// <summary>
		/// Adds copies of the elements as parts (connections among them kept). With
		/// <paramref name="keepStyles"/> false the parts take the shape's style; with
		/// <paramref name="keepText"/> false their texts are dropped.
		/// </summary>
		public void Combine(SimpleElementCollection elements, bool keepStyles, bool keepText)
		{
			if (elements == null)
				throw new ArgumentNullException("elements");
			this.BeginUpdate(false, true, false);
			try
			{
				foreach (Element copy in ElementClipping.CloneConnected(elements))
				{
					if (!keepStyles)
						copy.Style = (Style)this.Style.Clone();
					if (!keepText && !(copy is ElementParagraphText))
						copy.Text = string.Empty;
					this.Primitives.Add(new ShapePrimitive(this, copy));
				}
			}
			finally
			{
				this.EndUpdate(false, true, false);
			}
		}

		/// <summary>
		/// Releases the parts.
		/// </summary>
		public void Dispose()
		{
			foreach (Element element in this.Elements)
			{
				if (element.Style != null)
					element.Style.Dispose();
			}
			this.Elements.Clear();
		}
	}
}
