namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Drawing;
	using IxdaLio.CycadDOM.Geometry2D;
	using IxdaLio.CycadDOM.Measurement;
	using IxdaLio.Serialization;

	#endregion

	/// <summary>
	/// An element of a diagram: something that lies in a container (a page or a group), has a
	/// style, may be selected, has element points (connection, plug and control points, a pin
	/// point), draws itself on a render engine and answers the mouse and the keyboard.
	/// Geometry is in the world units of its page; the element's own rotation and flip map its
	/// local (untransformed) coordinates to its container's coordinates.
	/// </summary>
	[Serializable]
	public abstract partial class Element : BaseObject
	{
		#region Fields

		private static OutlineProperties frameOutlineProperties;

		private IElementContainer container;
		private bool selected;
		private Style style;
		private bool visible = true;
		private float opacity = 1f;
		private string text = string.Empty;
		private string tooltip = string.Empty;
		private string href = string.Empty;
		private string mapAreaAttributes = string.Empty;
		private ElementBehavior behavior;
		private ElementPinPoint pinPoint;
		private ConnectionPointCollection connectionPoints;
		private PlugPointCollection plugPoints;
		[NonSerialized]
		private ControlPointCollection controlPoints;
		[NonSerialized]
		private ElementPointCollection resizeHandles;
		[NonSerialized]
		private ElementPointCollection rotationPoints;
		[NonSerialized]
		private ElementLayerCollection layers;
		private bool isPartOfBulkMove;
		[NonSerialized]
		private bool invalidating;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates an element with the default style and behaviour.
		/// </summary>
		protected Element()
			: base()
		{
		}

		/// <summary>
		/// Creates an element that is about to be read from an archive.
		/// </summary>
		protected Element(StructuredDeserializationArchive archive)
			: base(archive)
		{
		}

		/// <summary>
		/// Sets the default style, behaviour, pin point and empty point collections.
		/// </summary>
		protected override void InitializeToDefaultValues()
		{
			base.InitializeToDefaultValues();
			this.SetStyleField(new Style());
			this.visible = true;
			this.opacity = 1f;
			this.text = string.Empty;
			this.tooltip = string.Empty;
			this.selected = false;
			this.container = null;
			this.connectionPoints = new ConnectionPointCollection(this);
			this.plugPoints = new PlugPointCollection(this);
			this.controlPoints = null;
			this.resizeHandles = null;
			this.rotationPoints = null;
			this.pinPoint = this.CreatePinPoint();
			if (this.pinPoint != null)
				this.pinPoint.Owner = this;
			this.behavior = this.BuildBehavior();
		}

		#endregion

		#region Static properties

		/// <summary>
		/// Gets the outline the selection frame of elements is drawn with.
		/// </summary>
		public static OutlineProperties FrameOutlineProperties
		{
			get
			{
				if (frameOutlineProperties == null)
				{
					OutlineProperties properties = new OutlineProperties();
					properties.Color = FrameNormalColor;
					properties.DashStyle = LineDashStyle.Dashed;
					frameOutlineProperties = properties;
				}
				return frameOutlineProperties;
			}
		}

		/// <summary>
		/// Gets the colour of the selection frame.
		/// </summary>
		public static Color FrameNormalColor
		{
			get { return Color.FromArgb(0, 120, 215); }
		}

		#endregion

		#region Container, page and document

		/// <summary>
		/// Gets or sets the container (page or group) the element lies in.
		/// </summary>
		[Browsable(false)]
		public IElementContainer Container
		{
			get { return this.container; }
			set
			{
				if (this.container != value)
				{
					this.container = value;
					if (value != null)
						this.OnAddToContainer(value);
				}
			}
		}

		/// <summary>
		/// Gets the element list the element is in (its container's), or null.
		/// </summary>
		[Browsable(false)]
		public object Parent
		{
			get { return this.container == null ? null : this.container.Elements; }
		}

		/// <summary>
		/// Gets the page the element lies on (through its containers), or null.
		/// </summary>
		[Browsable(false)]
		public virtual Page Page
		{
			get { return this.container == null ? null : this.container.Page; }
		}

		/// <summary>
		/// Gets the document of the element's page, or null.
		/// </summary>
		[Browsable(false)]
		public Document Document
		{
			get
			{
				Page page = this.Page;
				return page == null ? null : page.Document;
			}
		}

		/// <summary>
		/// Gets the instance id of the diagram host showing the element's document (for atomic
		/// undo actions), or Guid.Empty.
		/// </summary>
		[Browsable(false)]
		public Guid DiagramHostInstanceId
		{
			get
			{
				Document document = this.Document;
				return document == null ? Guid.Empty : document.DiagramHostInstanceId;
			}
		}

		/// <summary>
		/// Gets the element's container as the object its property changes travel to.
		/// </summary>
		protected override BaseObject ParentObject
		{
			get { return this.container as BaseObject; }
		}

		/// <summary>
		/// Gets the layers the element belongs to.
		/// </summary>
		[Category("Appearance")]
		[Description("Set the layer to which this drawing element belongs.")]
		public ElementLayerCollection Layers
		{
			get
			{
				if (this.layers == null)
					this.layers = new ElementLayerCollection(this);
				return this.layers;
			}
		}

		/// <summary>
		/// Gets the path of the element: the names of its page and containers and its own.
		/// </summary>
		[Browsable(false)]
		public string FullyQualifiedName
		{
			get
			{
				string name = string.IsNullOrEmpty(this.Name) ? this.ObjectId.ToString() : this.Name;
				Element parent = this.container as Element;
				if (parent != null)
					return parent.FullyQualifiedName + "." + name;
				Page page = this.Page;
				if (page != null && !string.IsNullOrEmpty(page.Name))
					return page.Name + "." + name;
				return name;
			}
		}

		/// <summary>
		/// Called when the element is put into a container.
		/// </summary>
		protected virtual void OnAddToContainer(IElementContainer container)
		{
		}

		/// <summary>
		/// Tells the element that it became part of the document (put on one of its pages; an
		/// element opened with the document is not added again). Called by the page after it set
		/// <see cref="Container"/>.
		/// </summary>
		public void AddToDocument(Document document)
		{
			this.OnAddToDiagram(document);
			this.ResolvePendingConnections();
		}

		/// <summary>
		/// Called when the element became part of a document; elements add their connection
		/// points here.
		/// </summary>
		protected virtual void OnAddToDiagram(Document document)
		{
			this.HookConnectionPointsEvents();
		}

		/// <summary>
		/// Gets the position of the element in the z-order of the container (0 at the back), or
		/// -1 when it is not in it.
		/// </summary>
		public int GetZOrder(IElementContainer container)
		{
			if (container == null || container.Elements == null)
				return -1;
			int index = 0;
			foreach (object element in container.Elements)
			{
				if (element == this)
					return index;
				index++;
			}
			return -1;
		}

		#endregion

		#region Appearance

		/// <summary>
		/// Gets or sets whether the element is selected; the page's selection follows.
		/// </summary>
		[Browsable(false)]
		[Recordable(false)]
		public bool Selected
		{
			get { return this.selected; }
			set
			{
				if (this.selected == value)
					return;
				if (value && !this.CanSelect())
					return;
				this.RaisePropertyChangingEvent("Selected", false);
				// Drawn again with the points of both states, so that the marks shown only in the
				// old state are erased too.
				this.Invalidate();
				this.selected = value;
				Page page = this.Page;
				if (page != null && page.SelectedElements != null)
				{
					if (value && !page.SelectedElements.Contains(this))
						page.SelectedElements.Add(this);
					else if (!value && page.SelectedElements.Contains(this))
						page.SelectedElements.Remove(this);
				}
				this.Invalidate();
				this.RaisePropertyChangedEvent("Selected", false);
			}
		}

		/// <summary>
		/// Sets the selection flag without touching the page's selection (for the page's
		/// selection collection).
		/// </summary>
		internal void SetSelectedFlag(bool value)
		{
			if (this.selected != value)
			{
				this.Invalidate();
				this.selected = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the style of the element.
		/// </summary>
		[Category("Appearance")]
		[Description("Style")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true)]
		public virtual Style Style
		{
			get { return this.style; }
			set
			{
				if (value != null && value != this.style)
				{
					this.RaisePropertyChangingEvent("Style", true);
					this.SetStyleField(value);
					this.Invalidate();
					this.RaisePropertyChangedEvent("Style", true);
				}
			}
		}

		private void SetStyleField(Style value)
		{
			if (this.style != null)
			{
				this.style.ValueChanging -= new StylePropertyValueChangedEventHandler(this.OnStyleValueChanging);
				this.style.ValueChanged -= new StylePropertyValueChangedEventHandler(this.OnStyleValueChanged);
			}
			this.style = value;
			if (this.style != null)
			{
				this.style.ValueChanging += new StylePropertyValueChangedEventHandler(this.OnStyleValueChanging);
				this.style.ValueChanged += new StylePropertyValueChangedEventHandler(this.OnStyleValueChanged);
			}
		}

		/// <summary>
		/// A value of the element's style is about to change: a change of the Style property
		/// (recorded for undo with a copy of the style).
		/// </summary>
		private void OnStyleValueChanging(object sender, StylePropertyValueChangedEventArgs e)
		{
			this.RaisePropertyChangingEvent("Style", true);
		}

		/// <summary>
		/// A value of the element's style changed: the element is drawn again.
		/// </summary>
		private void OnStyleValueChanged(object sender, StylePropertyValueChangedEventArgs e)
		{
			this.RaisePropertyChangedEvent("Style", true);
			this.Invalidate();
		}

		/// <summary>
		/// Gets or sets whether the element is shown.
		/// </summary>
		[Category("Appearance")]
		[Description("Visibility")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true)]
		public virtual bool Visible
		{
			get { return this.visible; }
			set
			{
				if (this.visible != value)
				{
					this.RaisePropertyChangingEvent("Visible", true);
					this.visible = value;
					this.Invalidate(true);
					this.RaisePropertyChangedEvent("Visible", true);
				}
			}
		}

		/// <summary>
		/// Gets or sets the opacity, from 0 (invisible) to 1 (opaque).
		/// </summary>
		[Category("Appearance")]
		[Description("Opacity")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true)]
		public virtual float Opacity
		{
			get { return this.opacity; }
			set
			{
				if (value < 0f)
					value = 0f;
				if (value > 1f)
					value = 1f;
				if (this.opacity != value)
				{
					this.RaisePropertyChangingEvent("Opacity", true);
					this.opacity = value;
					this.Invalidate();
					this.RaisePropertyChangedEvent("Opacity", true);
				}
			}
		}

		/// <summary>
		/// Gets or sets the text of the element.
		/// </summary>
		[Category("Appearance")]
		[Description("The text of the element.")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true)]
		public virtual string Text
		{
			get { return this.text; }
			set
			{
				if (value == null)
					value = string.Empty;
				if (this.text != value)
				{
					this.RaisePropertyChangingEvent("Text", true);
					this.text = value;
					this.Invalidate();
					this.RaisePropertyChangedEvent("Text", true);
				}
			}
		}

		/// <summary>
		/// Gets or sets the tool tip shown over the element.
		/// </summary>
		[Category("Behavior")]
		[Description("The tool tip shown over the element.")]
		public virtual string Tooltip
		{
			get { return this.tooltip; }
			set
			{
				if (value == null)
					value = string.Empty;
				if (this.tooltip != value)
				{
					this.RaisePropertyChangingEvent("Tooltip", true);
					this.tooltip = value;
					this.RaisePropertyChangedEvent("Tooltip", true);
				}
			}
		}

		/// <summary>
		/// Gets or sets the link of the element in exported image maps.
		/// </summary>
		[Category("Behavior")]
		[Description("The link of the element in exported image maps.")]
		public string Href
		{
			get { return this.href; }
			set
			{
				if (value == null)
					value = string.Empty;
				if (this.href != value)
				{
					this.RaisePropertyChangingEvent("Href", true);
					this.href = value;
					this.RaisePropertyChangedEvent("Href", true);
				}
			}
		}

		/// <summary>
		/// Gets or sets further attributes of the element's area in exported image maps.
		/// </summary>
		[Category("Behavior")]
		[Description("Further attributes of the element's area in exported image maps.")]
		public string MapAreaAttributes
		{
			get { return this.mapAreaAttributes; }
			set
			{
				if (value == null)
					value = string.Empty;
				if (this.mapAreaAttributes != value)
				{
					this.RaisePropertyChangingEvent("MapAreaAttributes", true);
					this.mapAreaAttributes = value;
					this.RaisePropertyChangedEvent("MapAreaAttributes", true);
				}
			}
		}

		/// <summary>
		/// Gets the name of the element's kind shown to the user.
		/// </summary>
		[Browsable(false)]
		public virtual string FriendlyTypeName
		{
			get { return this.GetType().Name; }
		}

		/// <summary>
		/// Gets a description of the element.
		/// </summary>
		[Browsable(false)]
		public virtual string Description
		{
			get { return this.FriendlyTypeName; }
		}

		/// <summary>
		/// Gets the kind of element.
		/// </summary>
		[Browsable(false)]
		public virtual ElementShapeType ShapeType
		{
			get { return ElementShapeType.Shape; }
		}

		/// <summary>
		/// Gets or sets the behaviour of the element in the viewer.
		/// </summary>
		[Browsable(false)]
		public virtual ElementBehavior Behavior
		{
			get { return this.behavior; }
			set
			{
				if (value != null && this.behavior != value)
				{
					this.behavior = value;
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// Creates the behaviour of a new element.
		/// </summary>
		protected virtual ElementBehavior BuildBehavior()
		{
			return new ElementBehavior();
		}

		/// <summary>
		/// Gets what the element allows.
		/// </summary>
		[Browsable(false)]
		public virtual ElementCapabilities Capabilities
		{
			get { return ElementCapabilities.All; }
		}

		/// <summary>
		/// Gets or sets whether the element moves as part of a larger move (its connectors are
		/// then rerouted once at the end).
		/// </summary>
		[Browsable(false)]
		public bool IsPartOfBulkMove
		{
			get { return this.isPartOfBulkMove; }
			set { this.isPartOfBulkMove = value; }
		}

		#endregion

		#region Geometry

		/// <summary>
		/// Gets the rectangle around the element in its container's coordinates (after its own
		/// rotation and flip).
		/// </summary>
		[Browsable(false)]
		public virtual Rectangle2D Bounds
		{
			get { return Rectangle2D.Empty; }
		}

		/// <summary>
		/// Gets or sets the location of the element (the top-left of its bounds).
		/// </summary>
		[Browsable(false)]
		public virtual Point2D Location
		{
			get { return this.Bounds.Location; }
			set
			{
				Point2D location = this.Location;
				if (value != null && location != null)
					this.Move(value.X - location.X, value.Y - location.Y);
			}
		}

		/// <summary>
		/// Moves the element by the offset (in container coordinates). The base element has no
		/// geometry of its own and does not move.
		/// </summary>
		public virtual void Move(MeasurementUnit dx, MeasurementUnit dy)
		{
		}

		/// <summary>
		/// Maps a point of the element's local coordinates to its container's.
		/// </summary>
		public virtual Point2D GetTransformedPoint(Point2D point)
		{
			return point;
		}

		/// <summary>
		/// Maps a point of the container's coordinates to the element's local coordinates.
		/// </summary>
		public virtual Point2D GetInvertedPoint(Point2D point)
		{
			return point;
		}

		/// <summary>
		/// Maps a vector of the element's local coordinates to its container's.
		/// </summary>
		public virtual Size2D GetTransformedVector(Size2D vector)
		{
			return vector;
		}

		/// <summary>
		/// Maps a vector of the container's coordinates to the element's local coordinates.
		/// </summary>
		public virtual Size2D GetInvertedVector(Size2D vector)
		{
			return vector;
		}

		/// <summary>
		/// Maps a shape of the element's local coordinates to its container's.
		/// </summary>
		public virtual IGeometryPrimitive GetTransformedGeometryPrimitive(IGeometryPrimitive primitive)
		{
			return primitive;
		}

		/// <summary>
		/// Maps a shape of the container's coordinates to the element's local coordinates.
		/// </summary>
		public virtual IGeometryPrimitive GetInvertedGeometryPrimitive(IGeometryPrimitive primitive)
		{
			return primitive;
		}

		/// <summary>
		/// Gets the weight of the element's outline (one pixel for an empty weight).
		/// </summary>
		public MeasurementUnit GetOutlineWeight()
		{
			LineWeight weight = this.Style == null ? null : this.Style.OutlineProperties.Weight;
			if (weight == null || weight.IsEmpty)
				return UnitPixel.FromPixel(1.0, MeasurementUnitType.Millimeter);
			return weight.Weight;
		}

		/// <summary>
		/// Gets half the width of the band along the outline that a click hits: half the outline,
		/// and no less than two pixels, so a thin line can be picked.
		/// </summary>
		internal double GetHitHalfWidth(MeasurementUnitType unit)
		{
			return Math.Max(MeasurementUnit.ConvertValue(this.GetOutlineWeight(), unit) / 2.0, MeasurementUnit.ConvertValue(UnitPixel.FromPixel(2.0, unit), unit));
		}

		#endregion

		#region Capabilities

		/// <summary>Gets whether the element may be selected: it is shown and not on a locked layer.</summary>
		public virtual bool CanSelect()
		{
			return this.Visible && (this.layers == null || !this.layers.Locked);
		}

		/// <summary>Gets whether the element may move by the offset.</summary>
		public virtual bool CanMove(MeasurementUnit dx, MeasurementUnit dy)
		{
			if ((this.Capabilities & ElementCapabilities.Move) == 0)
				return false;
			if (this.behavior != null && (this.behavior.Protection & Protection.Movable) != 0)
				return false;
			if (dx != null && !dx.IsEmpty && dx.Value != 0 && !this.CanMoveX())
				return false;
			if (dy != null && !dy.IsEmpty && dy.Value != 0 && !this.CanMoveY())
				return false;
			return true;
		}

		/// <summary>Gets whether the element may move horizontally.</summary>
		public virtual bool CanMoveX()
		{
			return (this.Capabilities & ElementCapabilities.Move) != 0;
		}

		/// <summary>Gets whether the element may move vertically.</summary>
		public virtual bool CanMoveY()
		{
			return (this.Capabilities & ElementCapabilities.Move) != 0;
		}

		/// <summary>Gets whether the element's text may be edited in place.</summary>
		public virtual bool CanEditText()
		{
			return (this.Capabilities & ElementCapabilities.EditText) != 0;
		}

		/// <summary>
		/// Gets whether the element shows a context menu (the host's items, completed by its
		/// CompleteContextMenu). Every element does, whatever it shows selected: elements that set
		/// their own selected state complete their menus without naming ContextMenu in it.
		/// </summary>
		public virtual bool CanShowContextMenu()
		{
			return true;
		}

		/// <summary>Gets whether the element may be converted to another kind.</summary>
		public virtual bool CanBeConverted()
		{
			return false;
		}

		/// <summary>Gets whether points snap to the element.</summary>
		public virtual bool CanSnap()
		{
			return (this.Capabilities & ElementCapabilities.Snap) != 0;
		}

		/// <summary>Gets whether the element may be merged with others.</summary>
		public virtual bool CanMerge()
		{
			return false;
		}

		/// <summary>Gets whether the element may be merged with the other.</summary>
		public virtual bool CanMerge(Element element)
		{
			return false;
		}

		#endregion

		#region Context menu

		/// <summary>
		/// Lets the element add its own items to a context menu shown over it.
		/// </summary>
		public virtual void CompleteContextMenu(IList activeObjects, ContextMenuContext context, Point2D interactiveLogicalLocation, System.Windows.Forms.ContextMenu menu)
		{
		}

		#endregion

		#region Invalidation

		/// <summary>
		/// Occurs when the element needs to be drawn again.
		/// </summary>
		public event EventHandler Invalidated;

		/// <summary>
		/// Asks for the element to be drawn again: raises <see cref="Invalidated"/> and tells the
		/// container.
		/// </summary>
		public void Invalidate()
		{
			this.Invalidate(false);
		}

		/// <summary>
		/// Asks for the element to be drawn again, also when it is hidden
		/// (<paramref name="evenIfHidden"/>).
		/// </summary>
		public void Invalidate(bool evenIfHidden)
		{
			if (this.EventsSuspended)
				return;
			if (!evenIfHidden && !this.visible)
				return;
			// An element that moves its points while it is invalidated is not invalidated again.
			if (this.invalidating)
				return;
			this.invalidating = true;
			try
			{
				this.OnInvalidated(EventArgs.Empty);
			}
			finally
			{
				this.invalidating = false;
			}
		}

		/// <summary>
		/// Raises <see cref="Invalidated"/> and tells the container.
		/// </summary>
		protected virtual void OnInvalidated(EventArgs e)
		{
			if (this.Invalidated != null)
				this.Invalidated(this, e);
			if (this.container != null)
				this.container.OnElementInvalidated(this);
		}

		/// <summary>
		/// Draws the element again after a change of a property marked InvalidateOnChanged(true).
		/// </summary>
		protected override void OnChangeNeedsRedraw()
		{
			this.Invalidate();
		}

		#endregion

		#region Cloning

		/// <summary>
		/// Copies the element's appearance, texts, behaviour and pin point into the copy; the copy
		/// gets its own style and behaviour, lies in no container and is not selected.
		/// </summary>
		protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		{
			base.CloneInternals(shallowCopy, resetNontransferableData);
			Element copy = shallowCopy as Element;
			if (copy == null)
				return;

			copy.SetStyleField(this.style == null ? new Style() : (Style)this.style.Clone());
			copy.visible = this.visible;
			copy.opacity = this.opacity;
			copy.text = this.text;
			copy.tooltip = this.tooltip;
			copy.href = this.href;
			copy.mapAreaAttributes = this.mapAreaAttributes;
			copy.behavior = this.behavior == null ? copy.BuildBehavior() : (ElementBehavior)this.behavior.Clone();
			if (this.pinPoint != null)
			{
				copy.pinPoint = (ElementPinPoint)this.pinPoint.Clone();
				copy.pinPoint.Owner = copy;
			}
			if (!resetNontransferableData)
				copy.container = this.container;
			copy.selected = false;
			if (this.layers != null)
				copy.Layers.CopyFrom(this.layers);
		}

		#endregion

		#region Serialization

		/// <summary>
		/// Writes the element's info: appearance, texts, behaviour, pin point and the plug point
		/// connections.
		/// </summary>
		protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
		{
			base.SerializeObjectInfo(archive);
			archive.WriteVersion(1, 0, 0, 0);
			archive.WriteObject(this.style);
			archive.Write(this.visible);
			archive.Write((double)this.opacity);
			archive.Write(this.text);
			archive.Write(this.tooltip);
			archive.Write(this.href);
			archive.Write(this.mapAreaAttributes);
			archive.WriteObject(this.behavior);
			archive.WriteObject(this.Layers);
			archive.Write(this.pinPoint != null);
			if (this.pinPoint != null)
			{
				archive.Write((int)this.pinPoint.PositionType);
				archive.WriteObject(ElementPoint.OffsetToPoint(this.pinPoint.Offset));
			}
			this.SerializeConnections(archive);
		}

		/// <summary>
		/// Reads what <see cref="SerializeObjectInfo"/> wrote.
		/// </summary>
		protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
		{
			base.DeserializeObjectInfo(archive);
			archive.ReadVersion(1, 0, 0, 0);
			Style readStyle = archive.ReadObject() as Style;
			if (readStyle != null)
				this.SetStyleField(readStyle);
			this.visible = archive.ReadBoolean();
			this.opacity = (float)archive.ReadDouble();
			this.text = archive.ReadString() ?? string.Empty;
			this.tooltip = archive.ReadString() ?? string.Empty;
			this.href = archive.ReadString() ?? string.Empty;
			this.mapAreaAttributes = archive.ReadString() ?? string.Empty;
			ElementBehavior readBehavior = archive.ReadObject() as ElementBehavior;
			if (readBehavior != null)
				this.behavior = readBehavior;
			ElementLayerCollection readLayers = archive.ReadObject() as ElementLayerCollection;
			if (readLayers != null)
			{
				readLayers.Owner = this;
				this.layers = readLayers;
			}
			if (archive.ReadBoolean())
			{
				ElementPointPositionType pinPosition = (ElementPointPositionType)archive.ReadInt32();
				Point2D pinOffset = (Point2D)archive.ReadObject();
				if (this.pinPoint != null)
				{
					this.pinPoint.PositionType = pinPosition;
					this.pinPoint.Offset = new Point2DExtended(pinOffset);
				}
			}
			this.DeserializeConnections(archive);
		}

		#endregion
	}
}
