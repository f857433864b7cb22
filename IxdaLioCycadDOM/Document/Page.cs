namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using IxdaLio.CycadDOM.Actions;
	using IxdaLio.CycadDOM.Geometry2D;
	using IxdaLio.CycadDOM.Measurement;
	using IxdaLio.Serialization;

	#endregion

	/// <summary>
	/// A page of a document: its size and units, its elements (in z-order) and layers, the
	/// selection, the view on it (zoom and visible area), rulers, grids, guides and snapping.
	/// Element geometry is in world units; <see cref="WorldToPage(MeasurementUnit)"/> scales it
	/// to the page (display) units by the page scale.
	/// </summary>
	[Description("A page of a document.")]
	public partial class Page : BaseObject, IElementContainer
	{
		#region Private Data Members

		private Document document;
		private ElementCollection elements;
		private LayerCollection layers;
		private SimpleElementCollection selectedElements;
		private PageSize pageSize;
		private MeasurementUnitType pageUnitType;
		private CoordinateSystem2D coordinateSystem;
		private PageView pageView;
		private Size2D shadowOffset;
		private Background background;
		private string layoutStyle;
		private IElementContainer dropTargetContainer;
		private ExtendedPropertyCollection extendedProperties;
		private HitTestingGrid hitTestingGrid;
		private ILayoutEngine layoutEngine;
		private bool locked;
		private bool disposing;
		private int updateCount;
		private int invalidateSuppressCount;

		#endregion

		#region Construction

		/// <summary>
		/// Creates an A4 portrait page in millimetres at scale 1:1.
		/// </summary>
		public Page()
		{
		}

		/// <summary>
		/// Creates a page of the given display size, in the size's units.
		/// </summary>
		public Page(Size2D displaySize)
		{
			this.pageUnitType = displaySize.Width.UnitType;
			this.pageSize = new PageSize(displaySize, new Scale(1f, 1f));
			this.InitializeRulersAndGuides();
			this.InitializeView();
		}

		/// <summary>
		/// Creates a page that is about to be read from an archive.
		/// </summary>
		protected Page(StructuredDeserializationArchive archive)
			: base(archive)
		{
		}

		/// <summary>
		/// Sets the page to an A4 portrait millimetre page with default rulers, grids, guides
		/// and snapping.
		/// </summary>
		protected override void InitializeToDefaultValues()
		{
			base.InitializeToDefaultValues();
			this.elements = new ElementCollection(this);
			this.layers = new LayerCollection(this);
			this.selectedElements = new SelectedElementCollection();
			this.pageUnitType = MeasurementUnitType.Millimeter;
			this.pageSize = new PageSize(new Size2D(new MeasurementUnit(210d, MeasurementUnitType.Millimeter), new MeasurementUnit(297d, MeasurementUnitType.Millimeter)), new Scale(1f, 1f));
			this.coordinateSystem = CoordinateSystem2D.TopRighten;
			this.shadowOffset = new Size2D(new MeasurementUnit(1.5d, MeasurementUnitType.Millimeter), new MeasurementUnit(1.5d, MeasurementUnitType.Millimeter));
			this.background = new Background(false);
			this.background.Fill.Color = Color.White;
			this.layoutStyle = string.Empty;
			this.extendedProperties = new ExtendedPropertyCollection();
			this.hitTestingGrid = new HitTestingGrid(this);
			this.InitializeRulersAndGuides();
			this.InitializeView();
		}

		private void InitializeView()
		{
			this.pageView = new PageView(this);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the document the page belongs to (null while it is in none).
		/// </summary>
		[Browsable(false)]
		public Document Document
		{
			get { return this.document; }
		}

		/// <summary>
		/// Gets the elements of the page, bottom-most first.
		/// </summary>
		[Browsable(false)]
		public ElementCollection Elements
		{
			get { return this.elements; }
		}

		SimpleElementCollection IElementContainer.Elements
		{
			get { return this.elements; }
		}

		/// <summary>
		/// Gets the layers of the page.
		/// </summary>
		[Browsable(false)]
		public LayerCollection Layers
		{
			get { return this.layers; }
		}

		/// <summary>
		/// Gets the selected elements of the page (an element adds itself when selected).
		/// </summary>
		[Browsable(false)]
		public SimpleElementCollection SelectedElements
		{
			get { return this.selectedElements; }
		}

		/// <summary>
		/// Gets whether the page is inside a <see cref="BeginUpdate"/>/<see cref="EndUpdate"/> block.
		/// </summary>
		[Browsable(false)]
		public bool BulkUpdate
		{
			get { return this.updateCount > 0; }
		}

		/// <summary>
		/// Gets whether the page is being disposed (views ignore its events then).
		/// </summary>
		[Browsable(false)]
		public bool Disposing
		{
			get { return this.disposing; }
		}

		/// <summary>
		/// Gets or sets the size of the page: display (paper) size and scale.
		/// </summary>
		[Category("Page Setup")]
		[Description("The size of the page: display (paper) size and scale.")]
		[InvalidateOnChanged(true)]
		public PageSize PageSize
		{
			get { return this.pageSize; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("value");
				this.RaisePropertyChangingEvent("PageSize");
				this.pageSize = value;
				this.RaisePropertyChangedEvent("PageSize");
			}
		}

		/// <summary>
		/// Gets or sets the units in which the page is measured and shown.
		/// </summary>
		[Category("Page Setup")]
		[Description("The units in which the page is measured and shown.")]
		[InvalidateOnChanged(true)]
		public MeasurementUnitType PageUnitType
		{
			get { return this.pageUnitType; }
			set
			{
				if (this.pageUnitType != value)
				{
					this.RaisePropertyChangingEvent("PageUnitType");
					this.pageUnitType = value;
					this.SetRulerUnits();
					this.RaisePropertyChangedEvent("PageUnitType");
				}
			}
		}

		/// <summary>
		/// Gets or sets the corner of the page that the rulers count from.
		/// </summary>
		[Category("Page Setup")]
		[Description("The corner of the page that the rulers count from.")]
		[InvalidateOnChanged(true)]
		public CoordinateSystem2D CoordinateSystem
		{
			get { return this.coordinateSystem; }
			set
			{
				if (this.coordinateSystem != value)
				{
					this.RaisePropertyChangingEvent("CoordinateSystem");
					this.coordinateSystem = value;
					this.RaisePropertyChangedEvent("CoordinateSystem");
				}
			}
		}

		/// <summary>
		/// Gets the view on the page: zoom, visible area and scroll range.
		/// </summary>
		[Browsable(false)]
		public PageView PageView
		{
			get { return this.pageView; }
		}

		/// <summary>
		/// Gets or sets the zoom level of the view (setting it fixes the zoom).
		/// </summary>
		[Browsable(false)]
		public ZoomLevel ZoomLevel
		{
			get { return this.pageView.ZoomLevel; }
			set { this.pageView.SetZoomLevel(value, this.pageView.ViewRectangle.Center, true); }
		}

		/// <summary>
		/// Gets or sets how the view zoom follows the view size (Off: fixed zoom).
		/// </summary>
		[Browsable(false)]
		public PageZoomOption ZoomOption
		{
			get { return this.pageView.ZoomOption; }
			set { this.pageView.SetRenderSize(this.pageView.RenderSize, value); }
		}

		/// <summary>
		/// Gets or sets the offset of element shadows, in page units.
		/// </summary>
		[Category("Appearance")]
		[Description("The offset of element shadows.")]
		[InvalidateOnChanged(true)]
		public Size2D ShadowOffset
		{
			get { return this.shadowOffset; }
			set
			{
				this.RaisePropertyChangingEvent("ShadowOffset");
				this.shadowOffset = value;
				this.RaisePropertyChangedEvent("ShadowOffset");
			}
		}

		/// <summary>
		/// Gets the background of the page.
		/// </summary>
		[Category("Appearance")]
		[Description("The background of the page.")]
		public Background Background
		{
			get { return this.background; }
		}

		/// <summary>
		/// Gets or sets the name of the layout style used by layout engines.
		/// </summary>
		[Category("Layout")]
		[Description("The name of the layout style used by layout engines.")]
		public string LayoutStyle
		{
			get { return this.layoutStyle; }
			set
			{
				if (value == null)
					value = string.Empty;
				if (this.layoutStyle != value)
				{
					this.RaisePropertyChangingEvent("LayoutStyle");
					this.layoutStyle = value;
					this.RaisePropertyChangedEvent("LayoutStyle");
				}
			}
		}

		/// <summary>
		/// Gets or sets the container that a drag in progress would drop into (null: the page).
		/// </summary>
		[Browsable(false)]
		public IElementContainer DropTargetContainer
		{
			get { return this.dropTargetContainer; }
			set { this.dropTargetContainer = value; }
		}

		/// <summary>
		/// Gets the named extra values of the page.
		/// </summary>
		[Browsable(false)]
		public ExtendedPropertyCollection ExtendedProperties
		{
			get { return this.extendedProperties; }
		}

		/// <summary>
		/// Gets the index that narrows hit tests to the elements near a point or area.
		/// </summary>
		[Browsable(false)]
		public HitTestingGrid HitTestingGrid
		{
			get { return this.hitTestingGrid; }
		}

		/// <summary>
		/// Gets the display area of the page in page units (origin at the top left).
		/// </summary>
		[Browsable(false)]
		public Rectangle2D DisplayRectangle
		{
			get { return new Rectangle2D(new Point2D(MeasurementUnit.Empty, MeasurementUnit.Empty), this.pageSize.DisplaySize.Size); }
		}

		/// <summary>
		/// Gets or sets the layout engine that arranges the elements (null for none).
		/// </summary>
		[Browsable(false)]
		public ILayoutEngine LayoutEngine
		{
			get { return this.layoutEngine; }
			set { this.layoutEngine = value; }
		}

		/// <summary>
		/// Gets or sets whether the elements of the page are locked against editing.
		/// </summary>
		[Category("Behavior")]
		[Description("Whether the elements of the page are locked against editing.")]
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

		Page IElementContainer.Page
		{
			get { return this; }
		}

		/// <summary>
		/// The document hears the page's property changes next.
		/// </summary>
		protected override BaseObject ParentObject
		{
			get { return this.document; }
		}

		/// <summary>
		/// Gets the undo journal of the page's document while it records (null otherwise).
		/// </summary>
		internal ActionJournal Journal
		{
			get
			{
				if (this.document == null || this.Deserializing)
					return null;
				return this.document.RecordingJournal;
			}
		}

		#endregion

		#region Coordinate Conversion

		/// <summary>
		/// Converts a world length to page units (world times the page scale).
		/// </summary>
		public MeasurementUnit WorldToPage(MeasurementUnit value)
		{
			return value * this.pageSize.Scale.Value;
		}

		/// <summary>
		/// Converts a world length given as any measurement to page units.
		/// </summary>
		public MeasurementUnit WorldToPage(IMeasurementUnit value)
		{
			return this.WorldToPage(new MeasurementUnit(value));
		}

		/// <summary>
		/// Converts a world size to page units.
		/// </summary>
		public Size2D WorldToPage(Size2D value)
		{
			return new Size2D(this.WorldToPage(value.Width), this.WorldToPage(value.Height));
		}

		/// <summary>
		/// Converts a world point to page units.
		/// </summary>
		public Point2D WorldToPage(Point2D value)
		{
			return new Point2D(this.WorldToPage(value.X), this.WorldToPage(value.Y));
		}

		/// <summary>
		/// Converts a world rectangle to page units.
		/// </summary>
		public Rectangle2D WorldToPage(Rectangle2D value)
		{
			return new Rectangle2D(this.WorldToPage(value.Location), this.WorldToPage(value.Size));
		}

		/// <summary>
		/// Converts a page length to world units (page divided by the page scale).
		/// </summary>
		public MeasurementUnit PageToWorld(MeasurementUnit value)
		{
			return value / this.pageSize.Scale.Value;
		}

		/// <summary>
		/// Converts a page size to world units.
		/// </summary>
		public Size2D PageToWorld(Size2D value)
		{
			return new Size2D(this.PageToWorld(value.Width), this.PageToWorld(value.Height));
		}

		/// <summary>
		/// Converts a page point to world units.
		/// </summary>
		public Point2D PageToWorld(Point2D value)
		{
			return new Point2D(this.PageToWorld(value.X), this.PageToWorld(value.Y));
		}

		/// <summary>
		/// Converts a page rectangle to world units.
		/// </summary>
		public Rectangle2D PageToWorld(Rectangle2D value)
		{
			return new Rectangle2D(this.PageToWorld(value.Location), this.PageToWorld(value.Size));
		}

		/// <summary>
		/// The page adds no transform of its own: world points are container points.
		/// </summary>
		public Point2D WorldToContainer(Point2D point)
		{
			return point;
		}

		/// <summary>
		/// Converts a page-container point to the cartesian system of the rulers (counted from
		/// the corner of <see cref="CoordinateSystem"/>, y growing upwards for bottom corners).
		/// </summary>
		public Point2D ContainerToCartesian(Point2D point)
		{
			Size2D size = this.PageToWorld(this.pageSize.DisplaySize.Size);
			MeasurementUnit x = point.X;
			MeasurementUnit y = point.Y;
			if (this.coordinateSystem == CoordinateSystem2D.BottomLeften || this.coordinateSystem == CoordinateSystem2D.BottomRighten)
				y = size.Height - y;
			if (this.coordinateSystem == CoordinateSystem2D.TopLeften || this.coordinateSystem == CoordinateSystem2D.BottomRighten)
				x = size.Width - x;
			return new Point2D(x, y);
		}

		#endregion

		#region Elements

		/// <summary>
		/// Adds the element on top of the page.
		/// </summary>
		public void AddElement(Element element)
		{
			if (element == null)
				throw new ArgumentNullException("element");
			if (!this.elements.Contains(element))
				this.elements.Add(element);
		}

		/// <summary>
		/// Removes the element from the page.
		/// </summary>
		public void RemoveElement(Element element)
		{
			this.elements.Remove(element);
		}

		/// <summary>
		/// Puts a copy of the element on top of the page and returns the copy.
		/// </summary>
		public Element CloneElementToPage(Element element)
		{
			if (element == null)
				throw new ArgumentNullException("element");
			Element copy = (Element)element.Clone();
			this.AddElement(copy);
			return copy;
		}

		/// <summary>
		/// Selects the top-level elements whose bounds lie wholly inside the given page area;
		/// the others are deselected.
		/// </summary>
		public void SelectElementsByBounds(Rectangle2D bounds)
		{
			Rectangle2D worldBounds = this.PageToWorld(bounds);
			this.selectedElements.DelayCollectionChangedEvent(true, true);
			try
			{
				foreach (Element element in this.elements)
				{
					bool inside = element.Visible && element.CanSelect() && worldBounds.Contains(element.Bounds);
					if (element.Selected != inside)
						element.Selected = inside;
				}
			}
			finally
			{
				this.selectedElements.DelayCollectionChangedEvent(false, true);
			}
		}

		/// <summary>
		/// Called by the element list after an element entered the page.
		/// </summary>
		internal void OnElementAdded(Element element)
		{
			this.OnElementInvalidated(element);
		}

		/// <summary>
		/// Called by the element list after an element left the page.
		/// </summary>
		internal void OnElementRemoved(Element element)
		{
			this.hitTestingGrid.Invalidate();
			this.InvalidateDynamicGuides();
		}

		/// <summary>
		/// Sets the document of the page (done by the document's page list) and adds the
		/// elements to it.
		/// </summary>
		internal void SetDocument(Document value)
		{
			this.document = value;
			if (value != null && !this.Deserializing && !value.Deserializing)
			{
				foreach (Element element in this.elements)
					element.AddToDocument(value);
			}
		}

		#endregion

		#region Bounds

		/// <summary>
		/// Returns the area, in page units, that the page and all its elements cover.
		/// </summary>
		public Rectangle2D CalculatePageBoundingRectangle()
		{
			Rectangle2D bounds = this.DisplayRectangle;
			foreach (Element element in this.elements)
			{
				if (!element.Visible)
					continue;
				Rectangle2D elementBounds = element.Bounds;
				if (elementBounds.IsEmpty)
					continue;
				bounds = Rectangle2D.Union(bounds, this.WorldToPage(elementBounds));
			}
			return bounds;
		}

		/// <summary>
		/// Combines the given area with the scroll range of the view (Replace: the area is the
		/// new scroll range together with the visible area).
		/// </summary>
		public void UpdatePageBoundingRectangle(Rectangle2D bounds, CombineMode combineMode)
		{
			this.pageView.UpdatePadArea(bounds, combineMode);
		}

		#endregion

		#region Updating

		/// <summary>
		/// Starts a bulk update: changes are collected and views repaint once at the end.
		/// <paramref name="delayCollectionEvents"/> holds back the element and selection
		/// CollectionChanged events, <paramref name="suppressInvalidate"/> the repaint requests
		/// of elements, <paramref name="delayIndexes"/> the rebuilding of the hit-testing grid
		/// and dynamic guides. Calls nest; pass the same flags to <see cref="EndUpdate"/>.
		/// </summary>
		public void BeginUpdate(bool delayCollectionEvents, bool suppressInvalidate, bool delayIndexes)
		{
			if (delayCollectionEvents)
			{
				this.elements.DelayCollectionChangedEvent(true, true);
				this.selectedElements.DelayCollectionChangedEvent(true, true);
			}
			if (suppressInvalidate)
				this.invalidateSuppressCount++;
			if (delayIndexes)
				this.hitTestingGrid.Suspend();
			this.updateCount++;
			if (this.updateCount == 1)
			{
				this.RaisePropertyChangingEvent("BulkUpdate", false);
				this.RaisePropertyChangedEvent("BulkUpdate", false);
			}
		}

		/// <summary>
		/// Ends a bulk update started with the same flags.
		/// </summary>
		public void EndUpdate(bool delayCollectionEvents, bool suppressInvalidate, bool delayIndexes)
		{
			if (this.updateCount == 0)
				return;
			if (delayIndexes)
				this.hitTestingGrid.Resume();
			if (suppressInvalidate && this.invalidateSuppressCount > 0)
				this.invalidateSuppressCount--;
			if (delayCollectionEvents)
			{
				this.selectedElements.DelayCollectionChangedEvent(false, true);
				this.elements.DelayCollectionChangedEvent(false, true);
			}
			this.updateCount--;
			if (this.updateCount == 0)
			{
				this.RaisePropertyChangingEvent("BulkUpdate", false);
				this.RaisePropertyChangedEvent("BulkUpdate", false);
				if (suppressInvalidate)
					this.Invalidate();
			}
		}

		/// <summary>
		/// Asks the views of the document to repaint the page.
		/// </summary>
		public void Invalidate()
		{
			if (this.invalidateSuppressCount > 0)
				return;
			IDiagramHost host = this.document == null ? null : this.document.Application;
			if (host != null)
				host.OnDiagramObjectInvalidated(this);
		}

		/// <summary>
		/// Repaints the page after a change of a property marked InvalidateOnChanged(true).
		/// </summary>
		protected override void OnChangeNeedsRedraw()
		{
			this.Invalidate();
		}

		/// <summary>
		/// Called by an element of the page that needs repainting.
		/// </summary>
		public void OnElementInvalidated(Element element)
		{
			this.hitTestingGrid.Invalidate();
			this.InvalidateDynamicGuides();
			if (this.invalidateSuppressCount > 0)
				return;
			IDiagramHost host = this.document == null ? null : this.document.Application;
			if (host != null)
			{
				// The area repainted is the one the element draws now.
				element.MeasureDrawnArea();
				host.OnDiagramObjectInvalidated(element);
			}
		}

		/// <summary>
		/// Releases the page: views stop listening, rulers are released.
		/// </summary>
		public void Dispose()
		{
			this.disposing = true;
			try
			{
				this.horizontalRuler.Dispose();
				this.verticalRuler.Dispose();
				this.background.Dispose();
			}
			finally
			{
				this.disposing = false;
			}
		}

		#endregion

		#region Cloning

		protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		{
			base.CloneInternals(shallowCopy, resetNontransferableData);
			Page copy = (Page)shallowCopy;
			copy.pageUnitType = this.pageUnitType;
			copy.pageSize = (PageSize)this.pageSize.Clone();
			copy.coordinateSystem = this.coordinateSystem;
			copy.shadowOffset = this.shadowOffset;
			copy.background.Fill.Color = this.background.Fill.Color;
			copy.layoutStyle = this.layoutStyle;
			copy.snapTo = this.snapTo;
			copy.locked = this.locked;
			foreach (Layer layer in this.layers)
				copy.layers.Add((Layer)layer.Clone());
			foreach (Element element in this.elements)
				copy.elements.Add((Element)element.Clone());
		}

		#endregion

		#region Serialization

		/// <summary>
		/// Writes the page settings, layers, elements, guides and snapping.
		/// </summary>
		protected override void SerializeData(StructuredSerializationArchive archive)
		{
			base.SerializeData(archive);
			archive.WriteVersion(1, 0, 0, 0);
			archive.WriteObject(this.pageUnitType);
			DomSerializationHelper.WriteSize2D(archive, this.pageSize.DisplaySize.Size);
			archive.Write(this.pageSize.DisplaySize.Name);
			archive.Write(this.pageSize.Scale.Value);
			archive.WriteObject(this.coordinateSystem);
			DomSerializationHelper.WriteSize2D(archive, this.shadowOffset);
			archive.Write(this.background.Fill.Color);
			archive.Write(this.layoutStyle);
			archive.Write(this.locked);
			archive.Write((int)this.snapTo);

			archive.Write(this.layers.Count);
			foreach (Layer layer in this.layers)
				archive.WriteObject(layer);

			archive.Write(this.elements.Count);
			foreach (Element element in this.elements)
				archive.WriteObject(element);

			this.SerializeGuides(archive, this.horizontalGuides);
			this.SerializeGuides(archive, this.verticalGuides);
			this.pageView.Serialize(archive);
		}

		/// <summary>
		/// Reads what <see cref="SerializeData"/> wrote.
		/// </summary>
		protected override void DeserializeData(StructuredDeserializationArchive archive)
		{
			base.DeserializeData(archive);
			archive.ReadVersion(1, 0, 0, 0);
			this.pageUnitType = (MeasurementUnitType)archive.ReadObject();
			this.SetRulerUnits();
			Size2D displaySize = DomSerializationHelper.ReadSize2D(archive);
			string paperName = archive.ReadString();
			double scale = archive.ReadDouble();
			this.pageSize = new PageSize(new PageDisplaySize(paperName, displaySize), new Scale((float)scale, 1f));
			this.coordinateSystem = (CoordinateSystem2D)archive.ReadObject();
			this.shadowOffset = DomSerializationHelper.ReadSize2D(archive);
			this.background.Fill.Color = archive.ReadColor();
			this.layoutStyle = archive.ReadString() ?? string.Empty;
			this.locked = archive.ReadBoolean();
			this.snapTo = (SnappingOptions)archive.ReadInt32();

			this.layers.SuppressEvents = true;
			this.elements.SuppressEvents = true;
			try
			{
				this.layers.Clear();
				int layerCount = archive.ReadInt32();
				for (int i = 0; i < layerCount; i++)
				{
					Layer layer = archive.ReadObject() as Layer;
					if (layer != null)
						this.layers.Add(layer);
				}

				this.elements.Clear();
				int elementCount = archive.ReadInt32();
				for (int i = 0; i < elementCount; i++)
				{
					Element element = archive.ReadObject() as Element;
					if (element != null)
						this.elements.Add(element);
				}
			}
			finally
			{
				this.layers.SuppressEvents = false;
				this.elements.SuppressEvents = false;
			}

			this.DeserializeGuides(archive, this.horizontalGuides);
			this.DeserializeGuides(archive, this.verticalGuides);
			this.pageView.Deserialize(archive);
			this.hitTestingGrid.Invalidate();
		}

		#endregion
	}
}
