namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Drawing;
	using IxdaLio.CycadDOM.Geometry2D;
	using IxdaLio.CycadDOM.Measurement;

	#endregion

	/// <summary>
	/// A guide line of a page. The guides of <see cref="Page.HorizontalGuides"/> stand at an x
	/// position (they are met moving horizontally), those of <see cref="Page.VerticalGuides"/>
	/// at a y position. Locations are world units.
	/// </summary>
	[Description("A guide line of a page.")]
	public class Guide
	{
		private MeasurementUnit location;
		private Color color;
		private bool alwaysVisible;

		/// <summary>
		/// Creates a guide at the given world position.
		/// </summary>
		public Guide(MeasurementUnit location)
		{
			this.location = location;
			this.color = Color.DodgerBlue;
			this.alwaysVisible = true;
		}

		/// <summary>
		/// Gets or sets the world position of the guide.
		/// </summary>
		[Description("The world position of the guide.")]
		public MeasurementUnit Location
		{
			get { return this.location; }
			set { this.location = value; }
		}

		/// <summary>
		/// Gets or sets the colour of the guide line.
		/// </summary>
		[Description("The colour of the guide line.")]
		public Color Color
		{
			get { return this.color; }
			set { this.color = value; }
		}

		/// <summary>
		/// Gets or sets whether the page always draws the guide (otherwise only while something
		/// snaps to it).
		/// </summary>
		[Description("Whether the page always draws the guide.")]
		public bool AlwaysVisible
		{
			get { return this.alwaysVisible; }
			set { this.alwaysVisible = value; }
		}
	}

	/// <summary>
	/// A guide through an edge or the centre of one or more elements, found by the page.
	/// </summary>
	[Description("A guide through an edge or the centre of one or more elements.")]
	public class DynamicGuide : Guide
	{
		private ArrayList elements = new ArrayList();

		/// <summary>
		/// Creates a dynamic guide at the given world position.
		/// </summary>
		public DynamicGuide(MeasurementUnit location)
			: base(location)
		{
			this.Color = Color.Magenta;
			this.AlwaysVisible = false;
		}

		/// <summary>
		/// Gets the number of elements that define the guide.
		/// </summary>
		public int GetElementCount()
		{
			return this.elements.Count;
		}

		/// <summary>
		/// Gets whether the element is one of those defining the guide.
		/// </summary>
		public bool DefinedForElement(Element element)
		{
			return this.elements.Contains(element);
		}

		internal void AddElement(Element element)
		{
			if (!this.elements.Contains(element))
				this.elements.Add(element);
		}
	}

	/// <summary>
	/// The guides of a page in one direction, searched by world position.
	/// </summary>
	[Description("The guides of a page in one direction.")]
	public class GuideCollection : CollectionBase
	{
		/// <summary>Positions closer than this (in millimetres) count as the same.</summary>
		private const double Tolerance = 1e-6;

		private bool horizontal;

		/// <summary>
		/// Creates the guides met moving horizontally (x positions) or vertically (y positions).
		/// </summary>
		public GuideCollection(bool horizontal)
		{
			this.horizontal = horizontal;
		}

		/// <summary>
		/// Gets whether the guides stand at x positions.
		/// </summary>
		public bool Horizontal
		{
			get { return this.horizontal; }
		}

		/// <summary>Gets the guide at the index.</summary>
		public Guide this[int index]
		{
			get { return (Guide)this.List[index]; }
		}

		/// <summary>
		/// Gets the guide standing at the world position (an x for horizontal guides, a y for
		/// vertical ones), or null.
		/// </summary>
		public Guide this[MeasurementUnit position]
		{
			get
			{
				foreach (Guide guide in this.Items)
				{
					if (Math.Abs(guide.Location.Millimeter - position.Millimeter) <= Tolerance)
						return guide;
				}
				return null;
			}
		}

		/// <summary>Adds a guide.</summary>
		public void Add(Guide guide)
		{
			this.List.Add(guide);
		}

		/// <summary>Removes a guide.</summary>
		public void Remove(Guide guide)
		{
			if (this.List.Contains(guide))
				this.List.Remove(guide);
		}

		/// <summary>
		/// Gets whether a guide stands at the world position.
		/// </summary>
		public bool Contains(MeasurementUnit position)
		{
			return this[position] != null;
		}

		/// <summary>
		/// Returns the guide closest to the world position, or null if there is none.
		/// </summary>
		public Guide GetClosest(MeasurementUnit position)
		{
			Guide closest = null;
			double distance = double.MaxValue;
			foreach (Guide guide in this.Items)
			{
				double d = Math.Abs(guide.Location.Millimeter - position.Millimeter);
				if (d < distance)
				{
					distance = d;
					closest = guide;
				}
			}
			return closest;
		}

		/// <summary>
		/// Gets the guides (a snapshot).
		/// </summary>
		protected virtual IList Items
		{
			get { return new ArrayList(this.InnerList); }
		}
	}

	/// <summary>
	/// The dynamic guides of a page in one direction: rebuilt from the edges and centres of the
	/// page's visible top-level elements whenever they changed.
	/// </summary>
	[Description("The dynamic guides of a page in one direction.")]
	public class DynamicGuideCollection : GuideCollection
	{
		private Page page;
		private bool valid;

		/// <summary>
		/// Creates the dynamic guides of the page in one direction.
		/// </summary>
		public DynamicGuideCollection(Page page, bool horizontal)
			: base(horizontal)
		{
			this.page = page;
		}

		/// <summary>
		/// Marks the guides for rebuilding.
		/// </summary>
		public void Invalidate()
		{
			this.valid = false;
		}

		protected override IList Items
		{
			get
			{
				this.Rebuild();
				return new ArrayList(this.InnerList);
			}
		}

		private void Rebuild()
		{
			if (this.valid)
				return;
			this.InnerList.Clear();
			Hashtable byPosition = new Hashtable();
			foreach (Element element in this.page.Elements)
			{
				if (!element.Visible)
					continue;
				Rectangle2D bounds = element.Bounds;
				if (bounds.IsEmpty)
					continue;
				MeasurementUnit[] positions = this.Horizontal
					? new MeasurementUnit[] { bounds.Left, bounds.Center.X, bounds.Right }
					: new MeasurementUnit[] { bounds.Top, bounds.Center.Y, bounds.Bottom };
				foreach (MeasurementUnit position in positions)
				{
					double key = Math.Round(position.Millimeter, 6);
					DynamicGuide guide = byPosition[key] as DynamicGuide;
					if (guide == null)
					{
						guide = new DynamicGuide(position);
						byPosition[key] = guide;
						this.InnerList.Add(guide);
					}
					guide.AddElement(element);
				}
			}
			this.valid = true;
		}
	}
}
