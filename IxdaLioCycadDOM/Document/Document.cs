namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Drawing;
	using System.IO;
	using IxdaLio.CycadDOM.Actions;
	using IxdaLio.Serialization;
	using IxdaLio.Utility;

	#endregion

	/// <summary>
	/// A drawing document: its pages (one of them active), the default style of new elements,
	/// the undo journal, and whether it changed since it was saved. It is saved to and opened
	/// from a file through the block storage of IxdaLio.Serialization.
	/// </summary>
	[Description("A drawing document.")]
	public partial class Document : BaseObject
	{
		#region Private Data Members

		private PageCollection pages;
		private Page activePage;
		private Style defaultStyle;
		private bool isDirty;
		private bool recordingActions;
		private IDiagramHost application;
		private ActionJournal actionJournal;
		private Background background;
		private string fileName;
		private ArrayList components;
		private readonly Guid instanceId = Guid.NewGuid();

		#endregion

		#region Events

		/// <summary>
		/// Raised after the document was read from a file.
		/// </summary>
		[Description("Raised after the document was read from a file.")]
		public event DocumentLoadedEventHandler DocumentLoaded;

		#endregion

		#region Construction

		/// <summary>
		/// Creates an empty document (no pages).
		/// </summary>
		public Document()
		{
		}

		/// <summary>
		/// Creates a document that is about to be read from an archive.
		/// </summary>
		protected Document(StructuredDeserializationArchive archive)
			: base(archive)
		{
		}

		protected override void InitializeToDefaultValues()
		{
			base.InitializeToDefaultValues();
			this.pages = new PageCollection(this);
			this.defaultStyle = new Style();
			this.recordingActions = true;
			this.actionJournal = new ActionJournal(this);
			this.background = new Background(true);
			this.components = new ArrayList();
			this.isDirty = false;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the pages of the document.
		/// </summary>
		[Browsable(false)]
		public PageCollection Pages
		{
			get { return this.pages; }
		}

		/// <summary>
		/// Gets the number of pages.
		/// </summary>
		[Browsable(false)]
		public int PageCount
		{
			get { return this.pages.Count; }
		}

		/// <summary>
		/// Gets or sets the page shown and edited (null for none). Switching pages is no undo step.
		/// </summary>
		[Browsable(false)]
		[Recordable(false)]
		public Page ActivePage
		{
			get { return this.activePage; }
			set
			{
				if (value != null && !this.pages.Contains(value))
					throw new ArgumentException("The page is not a page of this document.", "value");
				if (this.activePage != value)
				{
					this.RaisePropertyChangingEvent("ActivePage", false);
					this.activePage = value;
					this.RaisePropertyChangedEvent("ActivePage", false);
				}
			}
		}

		/// <summary>
		/// Gets or sets the index of the active page (-1 for none).
		/// </summary>
		[Browsable(false)]
		public int ActivePageIndex
		{
			get { return this.activePage == null ? -1 : this.pages.IndexOf(this.activePage); }
			set
			{
				if (value < -1 || value >= this.pages.Count)
					throw new ArgumentOutOfRangeException("value");
				this.ActivePage = value == -1 ? null : this.pages[value];
			}
		}

		/// <summary>
		/// Gets the style that new elements take their shared style from.
		/// </summary>
		[Category("Appearance")]
		[Description("The style that new elements take their shared style from.")]
		public Style DefaultStyle
		{
			get { return this.defaultStyle; }
		}

		/// <summary>
		/// Gets or sets whether the document changed since it was created, opened or saved.
		/// </summary>
		[Browsable(false)]
		public bool IsDirty
		{
			get { return this.isDirty; }
			set { this.isDirty = value; }
		}

		/// <summary>
		/// Gets or sets whether changes are recorded for undo.
		/// </summary>
		[Browsable(false)]
		public bool RecordingActions
		{
			get { return this.recordingActions; }
			set { this.recordingActions = value; }
		}

		/// <summary>
		/// Gets or sets the host that shows the document (the canvas sets itself here).
		/// </summary>
		[Browsable(false)]
		public IDiagramHost Application
		{
			get { return this.application; }
			set
			{
				if (this.application != value)
				{
					this.application = value;
					this.actionJournal.Register();
				}
			}
		}

		/// <summary>
		/// Gets the instance id of the host (without one an id of the document's own): atomic
		/// actions raised with this id are recorded in this document's journal.
		/// </summary>
		[Browsable(false)]
		public Guid DiagramHostInstanceId
		{
			get { return this.application == null ? this.instanceId : this.application.InstanceId; }
		}

		/// <summary>
		/// Gets the undo and redo journal of the document.
		/// </summary>
		[Browsable(false)]
		public ActionJournal ActionJournal
		{
			get { return this.actionJournal; }
		}

		/// <summary>
		/// Gets the background drawn around the pages.
		/// </summary>
		[Browsable(false)]
		public Background Background
		{
			get { return this.background; }
		}

		/// <summary>
		/// Gets the file the document was last opened from or saved to (null if none).
		/// </summary>
		[Browsable(false)]
		public string FileName
		{
			get { return this.fileName; }
		}

		/// <summary>
		/// Gets or sets the components the application keeps with the drawing (saved with it).
		/// </summary>
		[Browsable(false)]
		public ArrayList Components
		{
			get { return this.components; }
			set { this.components = value; }
		}

		/// <summary>
		/// Gets the journal while changes are to be recorded (not while loading, replaying
		/// undo, or with recording switched off), else null.
		/// </summary>
		internal ActionJournal RecordingJournal
		{
			get
			{
				if (this.Deserializing || !this.recordingActions || !this.actionJournal.CanRecord)
					return null;
				if (this.application != null && !this.application.CanRecordActions)
					return null;
				return this.actionJournal;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Adds a new page of the size of the active page (A4 portrait when there is none) and
		/// returns it.
		/// </summary>
		public Page AddPage()
		{
			Page page = this.activePage == null ? new Page() : new Page(this.activePage.PageSize.DisplaySize.Size);
			page.Name = "Page " + (this.pages.Count + 1);
			this.pages.Add(page);
			return page;
		}

		/// <summary>
		/// Finds the object with the identity among the pages, layers and elements (also inside
		/// containers), or null.
		/// </summary>
		public BaseObject GetObjectByGuid(Guid objectId)
		{
			if (this.ObjectId == objectId)
				return this;
			foreach (Page page in this.pages)
			{
				if (page.ObjectId == objectId)
					return page;
				foreach (Layer layer in page.Layers)
				{
					if (layer.ObjectId == objectId)
						return layer;
				}
				BaseObject found = FindInContainer(page, objectId);
				if (found != null)
					return found;
			}
			return null;
		}

		private static BaseObject FindInContainer(IElementContainer container, Guid objectId)
		{
			foreach (object item in container.Elements)
			{
				Element element = item as Element;
				if (element == null)
					continue;
				if (element.ObjectId == objectId)
					return element;
				IElementContainer inner = element as IElementContainer;
				if (inner != null)
				{
					BaseObject found = FindInContainer(inner, objectId);
					if (found != null)
						return found;
				}
			}
			return null;
		}

		/// <summary>
		/// Fills the render area of the engine with the document background.
		/// </summary>
		public void DrawBackground(IRenderEngine engine)
		{
			if (engine == null)
				throw new ArgumentNullException("engine");
			if (engine.Graphics.RenderArea.IsEmpty)
				return;
			this.background.Render(engine, new IxdaLio.CycadDOM.Geometry2D.Rectangle2D(engine.Graphics.RenderArea, engine.Graphics.UnitType));
		}

		/// <summary>
		/// Called by the page list after a page entered the document.
		/// </summary>
		internal void OnPageAdded(Page page)
		{
			if (!this.Deserializing)
			{
				this.isDirty = true;
				ActionJournal journal = this.RecordingJournal;
				if (journal != null)
					journal.RecordItemChange(this.pages, page, this.pages.IndexOf(page), true, "Page");
			}
			if (this.activePage == null && !this.Deserializing)
				this.ActivePage = page;
		}

		/// <summary>
		/// Called by the page list before a page leaves the document.
		/// </summary>
		internal void OnPageRemoving(Page page, int index)
		{
			ActionJournal journal = this.RecordingJournal;
			if (journal != null)
				journal.RecordItemChange(this.pages, page, index, false, "Page");
		}

		/// <summary>
		/// Called by the page list after pages left the document: an active page that left is
		/// replaced by the first page (or none).
		/// </summary>
		internal void OnPageRemoved()
		{
			if (!this.Deserializing)
				this.isDirty = true;
			if (this.activePage != null && !this.pages.Contains(this.activePage))
				this.ActivePage = this.pages.Count > 0 ? this.pages[0] : null;
		}

		/// <summary>
		/// Called when the content of a page changed (elements added or removed).
		/// </summary>
		internal void OnContentChanged()
		{
			if (!this.Deserializing)
				this.isDirty = true;
		}

		/// <summary>
		/// Raises <see cref="DocumentLoaded"/>.
		/// </summary>
		protected virtual void OnDocumentLoaded(DocumentLoadedEventArgs e)
		{
			if (this.DocumentLoaded != null)
				this.DocumentLoaded(this, e);
		}

		#endregion

		#region Property changes

		/// <summary>
		/// Hears every property change of the document, its pages and elements before it happens.
		/// </summary>
		protected override void OnPropertyChanging(BaseObject source, PropertyChangedEventArgs e)
		{
			base.OnPropertyChanging(source, e);
		}

		/// <summary>
		/// Hears every property change of the document, its pages and elements: records it for
		/// undo and marks the document changed.
		/// </summary>
		protected override void OnPropertyChanged(BaseObject source, PropertyChangedEventArgs e)
		{
			if (!this.Deserializing && e.PropertyName != "BulkUpdate" && e.PropertyName != "Selected")
			{
				this.isDirty = true;
				PropertyChangeEventArgs change = e as PropertyChangeEventArgs;
				ActionJournal journal = this.RecordingJournal;
				if (journal != null && change != null && change.Recordable)
					journal.RecordPropertyChange(change);
			}
			base.OnPropertyChanged(source, e);
		}

		#endregion

		#region Cloning

		protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		{
			base.CloneInternals(shallowCopy, resetNontransferableData);
			Document copy = (Document)shallowCopy;
			copy.defaultStyle = (Style)this.defaultStyle.Clone();
			foreach (Page page in this.pages)
				copy.pages.Add((Page)page.Clone());
			copy.activePage = this.activePage == null ? null : copy.pages[this.ActivePageIndex];
			copy.isDirty = false;
		}

		#endregion

		#region Serialization

		/// <summary>
		/// Writes the default style, the pages and the active page, then the components.
		/// </summary>
		protected override void SerializeData(StructuredSerializationArchive archive)
		{
			base.SerializeData(archive);
			archive.WriteVersion(1, 0, 0, 1);
			archive.WriteObject(this.defaultStyle);
			archive.Write(this.pages.Count);
			foreach (Page page in this.pages)
				archive.WriteObject(page);
			archive.Write(this.ActivePageIndex);
			archive.Write(this.components.Count);
			foreach (object component in this.components)
				archive.WriteObject(component);
		}

		/// <summary>
		/// Reads what <see cref="SerializeData"/> wrote (the pages join the document; their
		/// connections are joined again once all is read).
		/// </summary>
		protected override void DeserializeData(StructuredDeserializationArchive archive)
		{
			base.DeserializeData(archive);
			int version = archive.ReadVersion(1, 0, 0, 1);
			Style style = archive.ReadObject() as Style;
			if (style != null)
				this.defaultStyle = style;
			this.pages.SuppressEvents = true;
			try
			{
				this.pages.Clear();
				int count = archive.ReadInt32();
				for (int i = 0; i < count; i++)
				{
					Page page = archive.ReadObject() as Page;
					if (page != null)
						this.pages.Add(page);
				}
			}
			finally
			{
				this.pages.SuppressEvents = false;
			}
			int activeIndex = archive.ReadInt32();
			this.activePage = activeIndex >= 0 && activeIndex < this.pages.Count ? this.pages[activeIndex] : null;
			if (version > DottedVersion.BuildVersion(1, 0, 0, 0))
			{
				int components = archive.ReadInt32();
				for (int i = 0; i < components; i++)
					this.components.Add(archive.ReadObject());
			}
		}

		/// <summary>
		/// After loading, the connectors of every page glue again and the document counts as
		/// unchanged. The elements are not added again: their OnAddToDiagram ran when they were
		/// first placed, and it would put back what they read since (tag places).
		/// </summary>
		protected override void OnDeserialized()
		{
			base.OnDeserialized();
			foreach (Page page in this.pages)
				Element.ResolvePendingConnections(page);
			this.actionJournal.Clear();
			this.isDirty = false;
		}

		#endregion
	}
}
