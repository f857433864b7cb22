namespace IxdaLio.CycadDOM
{
	using System.ComponentModel;
	using System.Drawing;

	/// <summary>
	/// A colour filter for rendering (monochrome output): a non-empty foreground colour replaces
	/// every outline and text colour, a non-empty background colour replaces every fill, and
	/// shadows are left out. <see cref="Color.Empty"/> leaves the style colour.
	/// </summary>
	public class LayerFilter : INotifyPropertyChanged
	{
		#region Private Data Members

		private Color backgroundColor;
		private Color foregroundColor;

		#endregion

		#region Events

		/// <summary>
		/// Raised when a colour of the filter changes.
		/// </summary>
		[Description("Raised when a colour of the filter changes.")]
		public event PropertyChangedEventHandler PropertyChanged;

		#endregion

		#region Construction

		/// <summary>
		/// Creates a filter that changes no colour.
		/// </summary>
		public LayerFilter()
		{
			this.foregroundColor = Color.Empty;
			this.backgroundColor = Color.Empty;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the colour that replaces fill colours (Empty for none).
		/// </summary>
		[Description("The colour that replaces fill colours (Empty for none).")]
		public Color BackgroundColor
		{
			get
			{
				return this.backgroundColor;
			}
			set
			{
				if (this.backgroundColor != value)
				{
					this.backgroundColor = value;
					this.OnPropertyChanged(new PropertyChangedEventArgs("BackgroundColor"));
				}
			}
		}

		/// <summary>
		/// Gets or sets the colour that replaces outline and text colours (Empty for none).
		/// </summary>
		[Description("The colour that replaces outline and text colours (Empty for none).")]
		public Color ForegroundColor
		{
			get
			{
				return this.foregroundColor;
			}
			set
			{
				if (this.foregroundColor != value)
				{
					this.foregroundColor = value;
					this.OnPropertyChanged(new PropertyChangedEventArgs("ForegroundColor"));
				}
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Raises the PropertyChanged event.
		/// </summary>
		protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, e);
			}
		}

		#endregion
	}
}
