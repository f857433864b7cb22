namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Drawing;
	using IxdaLio.CycadDOM.Actions;
	using IxdaLio.CycadDOM.Geometry2D;
	using IxdaLio.CycadDOM.Measurement;
	using IxdaLio.Serialization;

	#endregion

	/// <summary>
	/// The elements of a group: an added element lies in the group and, when the group is in a
	/// document, becomes part of it. Adds and removes on a page are recorded for undo.
	/// </summary>
	[Serializable]
	public class ContainerElementCollection : SimpleElementCollection
	{
		private ElementContainer owner;

		/// <summary>
		/// Creates the element list of the group.
		/// </summary>
		public ContainerElementCollection(ElementContainer owner)
		{
			this.owner = owner;
		}

		/// <summary>
		/// Puts an added element into the group.
		/// </summary>
		protected override void OnObjectAdded(object value)
		{
			Element element = (Element)value;
			if (element.Container != this.owner)
				element.Container = this.owner;
			Document document = this.owner.Document;
			if (document != null && !this.owner.Deserializing && !document.ActionJournal.IsReplaying)
				element.AddToDocument(document);
			this.owner.OnContentChanged();
			ActionJournal journal = this.Journal;
			if (journal != null)
				journal.RecordItemChange(this, element, this.IndexOf(element), true, "Element");
		}

		protected override void OnRemove(int index, object value)
		{
			ActionJournal journal = this.Journal;
			if (journal != null)
				journal.RecordItemChange(this, value, index, false, "Element");
			// Repainted while it still has the element: its rectangle shrinks after.
			this.owner.Invalidate();
			base.OnRemove(index, value);
		}

		/// <summary>
		/// Gets the undo journal of the group's page while it records (null otherwise).
		/// </summary>
		private ActionJournal Journal
		{
			get
			{
				Page page = this.owner.Page;
				return page == null ? null : page.Journal;
			}
		}

		/// <summary>
		/// Takes a removed element out of the group.
		/// </summary>
		protected override void OnObjectRemoved(object value)
		{
			Element element = (Element)value;
			if (element.Container == this.owner)
				element.Container = null;
			this.owner.OnContentChanged();
		}
	}

	/// <summary>
	/// An element holding other elements (a group). Its rectangle is the rectangle around its
	/// elements; moving or resizing it moves or scales them, rotating or flipping it rotates or
	/// flips them about its pin point. Its elements' coordinates are those of its own container.
	/// </summary>
	[Serializable]
	public class ElementContainer : Custom2DElement, IElementContainer
	{
		#region Fields

		private ContainerElementCollection elements;
		private bool locked;
		[NonSerialized]
		private bool updatingBounds;
		[NonSerialized]
		private Rectangle2D rectangleBeforeChange;
		[NonSerialized]
		private int updateDepth;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates an empty group.
		/// </summary>
		public ElementContainer()
			: base()
		{
		}

		/// <summary>
		/// Creates a group that is about to be read from an archive.
		/// </summary>
		protected ElementContainer(StructuredDeserializationArchive archive)
			: base(archive)
		{
		}

		/// <summary>
		/// Sets the defaults: no elements, no fill, no outline of its own.
		/// </summary>
		protected override void InitializeToDefaultValues()
		{
			base.InitializeToDefaultValues();
			this.elements = new ContainerElementCollection(this);
			// A group's members can be clicked into; a combined shape stays one element.
			this.locked = !(this is Group);
		}

		#endregion

		#region IElementContainer

		/// <summary>
		/// Gets the elements of the group, back first.
		/// </summary>
		[Browsable(false)]
		public SimpleElementCollection Elements
		{
			get { return this.elements; }
		}

		/// <summary>
		/// Gets or sets whether the group's elements move only with the group.
		/// </summary>
		[Category("Behavior")]
		[Description("Whether the group's elements move only with the group.")]
		public bool Locked
		{
			get { return this.locked; }
			set
			{
				if (this.locked != value)
				{
					this.RaisePropertyChangingEvent("Locked", true);
					this.locked = value;
					this.RaisePropertyChangedEvent("Locked", true);
				}
			}
		}

		/// <summary>
		/// Gets the layout engine (groups have none).
		/// </summary>
		[Browsable(false)]
		public virtual ILayoutEngine LayoutEngine
		{
			get { return null; }
		}

		/// <summary>
		/// Gets the hit-testing grid (groups have none: every element is tested).
		/// </summary>
		[Browsable(false)]
		public HitTestingGrid HitTestingGrid
		{
			get { return null; }
		}

		Page IElementContainer.Page
		{
			get { return this.Page; }
		}

		/// <summary>
		/// Maps a world point into the group (unchanged: a group adds no transform).
		/// </summary>
		public Point2D WorldToContainer(Point2D point)
		{
			return point;
		}

		/// <summary>
		/// Maps a group point into the cartesian coordinates of its page.
		/// </summary>
		public Point2D ContainerToCartesian(Point2D point)
		{
			IElementContainer container = this.Container;
			return container == null ? point : container.ContainerToCartesian(point);
		}

		/// <summary>
		/// Starts a bulk update: the rectangle is fitted once at the end.
		/// </summary>
		public void BeginUpdate(bool delayCollectionEvents, bool suppressInvalidate, bool delayIndexes)
		{
			this.updateDepth++;
			if (delayCollectionEvents)
				this.elements.DelayCollectionChangedEvent(true, false);
		}

		/// <summary>
		/// Ends a bulk update.
		/// </summary>
		public void EndUpdate(bool delayCollectionEvents, bool suppressInvalidate, bool delayIndexes)
		{
			if (delayCollectionEvents)
				this.elements.DelayCollectionChangedEvent(false, true);
			if (this.updateDepth > 0 && --this.updateDepth == 0)
			{
				this.NormalizeBoundingRectangle(false);
				if (!suppressInvalidate)
					this.Invalidate();
			}
		}

		/// <summary>
		/// Adds an element on top.
		/// </summary>
		public void AddElement(Element element)
		{
			if (element == null)
				throw new ArgumentNullException("element");
			if (!this.elements.Contains(element))
				this.elements.Add(element);
		}

		/// <summary>
		/// Removes an element.
		/// </summary>
		public void RemoveElement(Element element)
		{
			if (element != null && this.elements.Contains(element))
				this.elements.Remove(element);
		}

		/// <summary>
		/// Draws the group again when one of its elements needs it.
		/// </summary>
		public void OnElementInvalidated(Element element)
		{
			IElementContainer container = this.Container;
			if (container != null)
				container.OnElementInvalidated(this);
		}

		#endregion

		#region Group operations

		/// <summary>
		/// Gets whether any element of the group (at any depth) is selected.
		/// </summary>
		public bool HasSelectedElement()
		{
			foreach (Element element in this.elements)
			{
				if (element.Selected)
					return true;
				ElementContainer inner = element as ElementContainer;
				if (inner != null && inner.HasSelectedElement())
					return true;
			}
			return false;
		}

		/// <summary>
		/// Gets the topmost element of the group under the point (container coordinates), or null.
		/// </summary>
		public Element HitTestContainedElement(Point2D point, MeasurementUnit padWidth)
		{
			for (int i = this.elements.Count - 1; i >= 0; i--)
			{
				Element element = this.elements[i];
				if (element.Visible && element.HitTest(point, padWidth))
					return element;
			}
			return null;
		}

		/// <summary>
		/// Fits the group's rectangle to its elements (without moving them).
		/// </summary>
		public void NormalizeBoundingRectangle(bool raiseEvents)
		{
			if (this.elements.Count == 0)
				return;
			Rectangle2D bounds = Rectangle2D.Empty;
			bool first = true;
			foreach (Element element in this.elements)
			{
				Rectangle2D elementBounds = element.Bounds;
				bounds = first ? elementBounds : Rectangle2D.Union(bounds, elementBounds);
				first = false;
			}
			if (bounds == this.BoundingRectangle)
				return;
			this.updatingBounds = true;
			try
			{
				if (raiseEvents)
				{
					this.BoundingRectangle = bounds;
				}
				else
				{
					this.SuspendEvents();
					try
					{
						this.BoundingRectangle = bounds;
					}
					finally
					{
						this.ResumeEvents();
					}
				}
			}
			finally
			{
				this.updatingBounds = false;
			}
		}

		/// <summary>
		/// Puts a copy of the element into the group and returns it.
		/// </summary>
		public Element CloneElementToContainer(Element element)
		{
			if (element == null)
				throw new ArgumentNullException("element");
			Element copy = (Element)element.Clone();
			this.AddElement(copy);
			return copy;
		}

		/// <summary>
		/// Called when the elements changed: the rectangle is fitted again.
		/// </summary>
		internal void OnContentChanged()
		{
			if (this.updateDepth == 0 && !this.Deserializing)
				this.NormalizeBoundingRectangle(false);
			this.Invalidate();
		}

		#endregion

		#region Geometry

		/// <summary>
		/// Gets the rectangle around the elements.
		/// </summary>
		public override Rectangle2D Bounds
		{
			get { return this.BoundingRectangle; }
		}

		/// <summary>
		/// Remembers the rectangle before a change set from outside.
		/// </summary>
		protected override void OnSizePositionChanging(EventArgs e)
		{
			this.rectangleBeforeChange = this.BoundingRectangle;
			base.OnSizePositionChanging(e);
		}

		/// <summary>
		/// Moves and scales the elements onto a rectangle set from outside. These moves follow
		/// from the group's change and are not recorded for undo on their own.
		/// </summary>
		protected override void OnSizePositionChanged(EventArgs e)
		{
			if (!this.updatingBounds)
			{
				Rectangle2D before = this.rectangleBeforeChange;
				Rectangle2D after = this.BoundingRectangle;
				if (before != after && !before.IsEmpty)
				{
					double width = before.Width.Value, height = before.Height.Value;
					float sx = width == 0 ? 1f : (float)(after.Width / before.Width);
					float sy = height == 0 ? 1f : (float)(after.Height / before.Height);
					Size2D offset = after.Location - before.Location;
					this.updatingBounds = true;
					BaseObject.BeginUnrecordedChanges();
					try
					{
						foreach (Element element in this.elements)
						{
							Custom2DElement shape = element as Custom2DElement;
							if ((sx != 1f || sy != 1f) && shape != null)
								shape.Scale(sx, sy, before.Location);
							element.Move(offset.Width, offset.Height);
						}
					}
					finally
					{
						BaseObject.EndUnrecordedChanges();
						this.updatingBounds = false;
					}
				}
			}
			base.OnSizePositionChanged(e);
		}

		/// <summary>
		/// Fits the group's rectangle again when one of its elements moved or changed on its own.
		/// </summary>
		protected override void OnPropertyChanged(BaseObject source, PropertyChangedEventArgs e)
		{
			base.OnPropertyChanged(source, e);
			Element element = source as Element;
			if (element != null && element != this && element.Container == this && !this.updatingBounds && this.updateDepth == 0 && !this.Deserializing)
				this.NormalizeBoundingRectangle(false);
		}

		/// <summary>
		/// Rotates the elements about the group's pin point; the group itself stays unrotated.
		/// </summary>
		public override void Rotate(Angle delta)
		{
			Point2D pivot = this.GetPivot();
			double radians = delta.Radian;
			foreach (Element element in this.elements)
			{
				Custom2DElement shape = element as Custom2DElement;
				if (shape == null)
					continue;
				Point2D center = shape.Bounds.Center;
				MeasurementUnitType unit = center.X.UnitType;
				double dx = MeasurementUnit.ConvertValue(center.X, unit) - MeasurementUnit.ConvertValue(pivot.X, unit);
				double dy = MeasurementUnit.ConvertValue(center.Y, unit) - MeasurementUnit.ConvertValue(pivot.Y, unit);
				double nx = dx * Math.Cos(radians) - dy * Math.Sin(radians);
				double ny = dx * Math.Sin(radians) + dy * Math.Cos(radians);
				shape.Move(new MeasurementUnit(nx - dx, unit), new MeasurementUnit(ny - dy, unit));
				shape.Rotate(delta);
			}
		}

		/// <summary>
		/// Flips the elements about the group's pin point; the group itself stays unflipped.
		/// </summary>
		public void Flip(ElementFlip flip)
		{
			Point2D pivot = this.GetPivot();
			bool horizontal = (flip & ElementFlip.Horizontal) != 0;
			bool vertical = (flip & ElementFlip.Vertical) != 0;
			foreach (Element element in this.elements)
			{
				ElementRoutingLine line = element as ElementRoutingLine;
				if (line != null)
				{
					line.TransformPoints(new TransformScale(horizontal ? -1f : 1f, vertical ? -1f : 1f, pivot));
					continue;
				}
				Custom2DElement shape = element as Custom2DElement;
				if (shape == null)
					continue;
				Point2D center = shape.Bounds.Center;
				MeasurementUnit none = new MeasurementUnit(0d, center.X.UnitType);
				shape.Move(horizontal ? 2 * (pivot.X - center.X) : none, vertical ? 2 * (pivot.Y - center.Y) : none);
				ElementContainer inner = shape as ElementContainer;
				if (inner != null)
				{
					inner.Flip(flip);
					continue;
				}
				if (horizontal)
					shape.FlipHorizontal = !shape.FlipHorizontal;
				if (vertical)
					shape.FlipVertical = !shape.FlipVertical;
				// A mirror turns an element's rotation the other way (a flip on both axes keeps it).
				if (horizontal != vertical && shape.Angle.Degree % 360.0 != 0.0)
					shape.Rotate(new Angle(-2 * shape.Angle.Degree, AngleUnitType.Degree));
			}
		}

		#endregion

		#region Drawing

		/// <summary>
		/// Draws the elements of the group, each with its own transform (the group adds none);
		/// in the viewer's selection pass, the group's own marks.
		/// </summary>
		public override void Render(IRenderEngine engine)
		{
			if (engine == null)
				throw new ArgumentNullException("engine");
			if (engine.RenderSelectionAttributes)
			{
				base.Render(engine);
				return;
			}
			if (!this.IsVisible(engine))
				return;
			engine.OnStartRendering(this);
			IRenderGraphics graphics = engine.Graphics;
			RectangleF drawnBefore = graphics.DrawnArea;
			graphics.DrawnArea = RectangleF.Empty;
			try
			{
				float opacity = graphics.Opacity;
				graphics.Opacity = opacity * this.Opacity;
				try
				{
					foreach (Element element in this.elements)
						element.Render(engine);
				}
				finally
				{
					graphics.Opacity = opacity;
				}
				this.OnDrawComplete(new RenderEventArgs(engine));
			}
			finally
			{
				engine.OnFinishRendering(this);
				this.KeepDrawnArea(graphics, drawnBefore);
			}
		}

		/// <summary>
		/// Gets whether the point lies on one of the elements.
		/// </summary>
		public override bool HitTest(Point2D point, IMeasurementUnit padWidth)
		{
			foreach (Element element in this.elements)
			{
				if (element.Visible && element.HitTest(point, padWidth))
					return true;
			}
			return false;
		}

		#endregion

		#region Cloning and serialization

		/// <summary>
		/// Copies the elements (with the connections among them).
		/// </summary>
		protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		{
			base.CloneInternals(shallowCopy, resetNontransferableData);
			ElementContainer copy = shallowCopy as ElementContainer;
			if (copy == null)
				return;
			copy.locked = this.locked;
			copy.updatingBounds = true;
			try
			{
				foreach (Element element in ElementClipping.CloneConnected(this.elements))
					copy.elements.Add(element);
			}
			finally
			{
				copy.updatingBounds = false;
			}
		}

		/// <summary>
		/// Writes the elements.
		/// </summary>
		protected override void SerializeData(StructuredSerializationArchive archive)
		{
			base.SerializeData(archive);
			archive.WriteVersion(1, 0, 0, 0);
			archive.Write(this.locked);
			archive.Write(this.elements.Count);
			foreach (Element element in this.elements)
				archive.WriteObject(element);
		}

		/// <summary>
		/// Reads the elements.
		/// </summary>
		protected override void DeserializeData(StructuredDeserializationArchive archive)
		{
			base.DeserializeData(archive);
			archive.ReadVersion(1, 0, 0, 0);
			this.locked = archive.ReadBoolean();
			int count = archive.ReadInt32();
			this.updatingBounds = true;
			try
			{
				for (int i = 0; i < count; i++)
				{
					Element element = archive.ReadObject() as Element;
					if (element != null)
						this.elements.Add(element);
				}
			}
			finally
			{
				this.updatingBounds = false;
			}
		}

		/// <summary>
		/// Tells the elements that they became part of the document.
		/// </summary>
		protected override void OnAddToDiagram(Document document)
		{
			base.OnAddToDiagram(document);
			foreach (Element element in this.elements)
				element.AddToDocument(document);
		}

		#endregion
	}

	/// <summary>
	/// A group of elements made with Group Elements.
	/// </summary>
	[Serializable]
	public class Group : ElementContainer
	{
		/// <summary>Creates an empty group.</summary>
		public Group()
			: base()
		{
		}

		/// <summary>Creates a group that is about to be read from an archive.</summary>
		protected Group(StructuredDeserializationArchive archive)
			: base(archive)
		{
		}

		/// <summary>Gets the kind of element.</summary>
		public override ElementShapeType ShapeType
		{
			get { return ElementShapeType.Group; }
		}

		/// <summary>Gets the name of the kind.</summary>
		public override string FriendlyTypeName
		{
			get { return "Group"; }
		}
	}
}
