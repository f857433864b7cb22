namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System;
	using System.ComponentModel;
	using IxdaLio.CycadDOM.Geometry2D;
	using IxdaLio.CycadDOM.Measurement;

	#endregion

	/// <summary>
	/// The size of a page: the display (paper) size and the scale of world to page units.
	/// The logical size is the display size in world units. A page size does not change; a
	/// page gets a new one.
	/// </summary>
	[Description("The size of a page.")]
	public class PageSize : ICloneable
	{
		private PageDisplaySize displaySize;
		private Scale scale;

		/// <summary>
		/// Creates a page size of the given display size (named "Custom") and scale.
		/// </summary>
		public PageSize(Size2D displaySize, Scale scale)
			: this(new PageDisplaySize("Custom", displaySize), scale)
		{
		}

		/// <summary>
		/// Creates a page size of the given display size and scale.
		/// </summary>
		public PageSize(PageDisplaySize displaySize, Scale scale)
		{
			if (displaySize == null)
				throw new ArgumentNullException("displaySize");
			this.displaySize = displaySize;
			this.scale = scale ?? new Scale(1f, 1f);
		}

		/// <summary>
		/// Gets or sets the display (paper) size in page units.
		/// </summary>
		[Description("The display (paper) size in page units.")]
		public PageDisplaySize DisplaySize
		{
			get { return this.displaySize; }
		}

		/// <summary>
		/// Gets or sets the scale: page length = world length times the scale value.
		/// </summary>
		[Description("The scale: page length = world length times the scale value.")]
		public Scale Scale
		{
			get { return this.scale; }
		}

		/// <summary>
		/// Gets the display size in world units.
		/// </summary>
		[Description("The display size in world units.")]
		public Size2D LogicalSize
		{
			get
			{
				double s = this.scale.Value <= 0d ? 1d : this.scale.Value;
				Size2D size = this.displaySize.Size;
				return new Size2D(size.Width / s, size.Height / s);
			}
		}

		/// <summary>
		/// Returns an independent copy.
		/// </summary>
		public object Clone()
		{
			return new PageSize(new PageDisplaySize(this.displaySize.Name, this.displaySize.Size), new Scale((float)this.scale.Value, 1f));
		}
	}

	/// <summary>
	/// A named paper size ("A4", "Letter", "Custom", ...).
	/// </summary>
	[Description("A named paper size.")]
	public class PageDisplaySize
	{
		private string name;
		private Size2D size;

		/// <summary>
		/// Creates a named paper size.
		/// </summary>
		public PageDisplaySize(string name, Size2D size)
		{
			this.name = name ?? string.Empty;
			this.size = size;
		}

		/// <summary>
		/// Gets the name of the paper size.
		/// </summary>
		public string Name
		{
			get { return this.name; }
		}

		/// <summary>
		/// Gets the width and height of the paper.
		/// </summary>
		public Size2D Size
		{
			get { return this.size; }
		}

		/// <summary>
		/// Gets the standard paper sizes offered by the page setup.
		/// </summary>
		public static PageDisplaySize[] StandardSizes
		{
			get
			{
				return new PageDisplaySize[]
				{
					Metric("A0", 841, 1189), Metric("A1", 594, 841), Metric("A2", 420, 594),
					Metric("A3", 297, 420), Metric("A4", 210, 297), Metric("A5", 148, 210),
					Imperial("Letter", 8.5, 11), Imperial("Legal", 8.5, 14), Imperial("Tabloid", 11, 17),
					Imperial("ANSI C", 17, 22), Imperial("ANSI D", 22, 34), Imperial("ANSI E", 34, 44)
				};
			}
		}

		private static PageDisplaySize Metric(string name, double width, double height)
		{
			return new PageDisplaySize(name, new Size2D(new MeasurementUnit(width, MeasurementUnitType.Millimeter), new MeasurementUnit(height, MeasurementUnitType.Millimeter)));
		}

		private static PageDisplaySize Imperial(string name, double width, double height)
		{
			return new PageDisplaySize(name, new Size2D(new MeasurementUnit(width, MeasurementUnitType.Inch), new MeasurementUnit(height, MeasurementUnitType.Inch)));
		}

		public override string ToString()
		{
			return this.name;
		}
	}
}
