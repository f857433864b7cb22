using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using IxdaLio.CycadDOM;



namespace IxdaLio.Rendering.GdiPlus
{
	/// <summary>
	/// Represents Gdi+ text properties container.
	/// </summary>
	public class GdiTextProperties : IDisposable
	{
		/// <summary>
		/// The brush used to render text background.
		/// </summary>
		private Brush backgroundBrush;

		/// <summary>
		/// Indicates whether this container has been disposed of.
		/// </summary>
		private bool disposed;

		/// <summary>
		/// The layer filter associated with rendering.
		/// </summary>
		private LayerFilter filter;

		/// <summary>
		/// The brush used to render text foreground.
		/// </summary>
		private Brush foregroundBrush;

		/// <summary>
		/// The default Gdi+ graphics object.
		/// </summary>
		private GdiGraphics graphics;

		/// <summary>
		/// Indicates whether the Gdi+ objects need to be updated.
		/// </summary>
		private bool needUpdateGdiObjects;

		/// <summary>
		/// The brush used to render text shadow background.
		/// </summary>
		private Brush shadowBackgroundBrush;

		/// <summary>
		/// The brush used to render text shadow foreground.
		/// </summary>
		private Brush shadowForegroundBrush;

		/// <summary>
		/// The string format used to render text.
		/// </summary>
		private StringFormat stringFormat;

		/// <summary>
		/// The underlying .NET text properties representation.
		/// </summary>
		private TextProperties textProperties;

		/// <summary>
		/// The font scaled to the current zoom level.
		/// </summary>
		private Font zoomedFont;

		/// <summary>
		/// Private parameterless constructor to prevent use.
		/// </summary>
		private GdiTextProperties( )
		{
			// Same lazy scheme as the outline container: owned properties object, stale flag, Gdi+
			// objects built on first read.
			this.textProperties = new TextProperties( );
			this.needUpdateGdiObjects = true;
			this.graphics = null;
			
			this.HookGraphicsEvents( );
			this.HookTextPropertiesEvents( );
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// 
		/// <param name="graphics">
		/// The default Gdi+ graphics object.
		/// </param>
		public GdiTextProperties( GdiGraphics graphics )
		{
			this.textProperties = new TextProperties( );
			this.needUpdateGdiObjects = true;
			this.graphics = graphics;

			this.HookGraphicsEvents( );
			this.HookTextPropertiesEvents( );
		}

		/// <summary>
		/// Gets the Gdi+ background brush used to render text background.
		/// </summary>
		public virtual Brush BackgroundBrush
		{
			get
			{
				if ( NeedUpdateGdiObjects )
				{
					UpdateGdiObjects( );
				}

				return backgroundBrush;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this Gdi+ text properties container has been disposed of.
		/// </summary>
		public bool Disposed
		{
			get
			{
				return disposed;
			}
		}
		
		/// <summary>
		/// Gets or sets the layer filter of which associated with rendering.
		/// </summary>
		/// 
		/// <value>
		/// The layer filter of which associated with rendering.
		/// </value>
		public virtual LayerFilter Filter
		{
			get
			{
				return filter;
			}

			set
			{
				if( filter != value )
				{
					this.UnhookLayerFilterEvents( );

					bool needUpdate = filter == null || value == null ||
						filter.ForegroundColor != value.ForegroundColor;
					filter = value;

					this.HookLayerFilterEvents( );

					if ( needUpdate )
					{
						NeedUpdateGdiObjects = true;
					}
				}
			}
		}
		
		/// <summary>
		/// Gets the Gdi+ font used to render text properties.
		/// </summary>
		public virtual Font Font
		{
			// Returns the zoomed copy when one was built, otherwise the properties' own font,
			// which this container does not own or dispose.
			get
			{
				if ( NeedUpdateGdiObjects )
				{
					UpdateGdiObjects( );
				}

				// The null check comes after the update so a rebuild still runs even when no
				// properties are set.
				if ( Properties == null )
				{
					return null;
				}

				if ( zoomedFont != null )
				{
					return zoomedFont;
				}

				return Properties.Font;
			}
		}

		/// <summary>
		/// Gets the Gdi+ foreground brush used to render text foreground.
		/// </summary>
		public virtual Brush ForegroundBrush
		{
			get
			{
				if ( NeedUpdateGdiObjects )
				{
					UpdateGdiObjects( );
				}

				return foregroundBrush;
			}
		}

		/// <summary>
		/// Gets the default Gdi+ graphics object.
		/// </summary>
		protected virtual GdiGraphics GdiGraphics
		{
			get
			{
				return graphics;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the GDI+ objects need to be updated.
		/// </summary>
		protected bool NeedUpdateGdiObjects
		{
			get
			{
				return this.needUpdateGdiObjects;
			}

			set
			{
				this.needUpdateGdiObjects = value;
			}
		}

		/// <summary>
		/// Gets or sets the underlying .NET text properties representation.
		/// </summary>
		public virtual TextProperties Properties
		{
			get
			{
				return textProperties;
			}
			set
			{
				this.UnhookTextPropertiesEvents( );

				bool needUpdate = true;
				
				if ( textProperties == value )
				{
					// Same external-source rules as the outline Properties setter: own instance
					// detaches, same source without local values is a no-op, equal values skip the
					// rebuild.
					if ( textProperties.ExternalSource == null )
					{
						this.HookTextPropertiesEvents( );
						return;
					}
					else
					{
						textProperties.SetExternalSource( null, true );
					}
				}
				else if ( textProperties.ExternalSource == value &&
					!textProperties.HasLocalValue )
				{
					this.HookTextPropertiesEvents( );
					return;
				}
				else
				{
					if ( !NeedUpdateGdiObjects && value != null && 
						textProperties.CompareValue( value ) )
					{
						needUpdate = false;
					}

					textProperties.SetExternalSource( value, false );
				}

				if ( needUpdate )
				{
					NeedUpdateGdiObjects = true;
				}

				this.HookTextPropertiesEvents( );
			}
		}

		/// <summary>
		/// Gets the Gdi+ background brush used to render text shadow background.
		/// </summary>
		public virtual Brush ShadowBackgroundBrush
		{
			get
			{
				if ( NeedUpdateGdiObjects )
				{
					UpdateGdiObjects( );
				}

				return shadowBackgroundBrush;
			}
		}

		/// <summary>
		/// Gets the Gdi+ foreground brush used to render text shadow foreground.
		/// </summary>
		public virtual Brush ShadowForegroundBrush
		{
			get
			{
				if ( NeedUpdateGdiObjects )
				{
					UpdateGdiObjects( );
				}

				return shadowForegroundBrush;
			}
		}

		/// <summary>
		/// Gets the Gdi+ string format used to render text properties.
		/// </summary>
		public virtual StringFormat StringFormat
		{
			get
			{
				if ( NeedUpdateGdiObjects )
				{
					UpdateGdiObjects( );
				}

				return stringFormat;
			}
		}

		/// <summary>
		/// Releases the resources (other than memory) used by this Gdi+ text properties container.
		/// </summary>
		public virtual void Dispose( )
		{
			if ( !disposed )
			{
				if ( this.zoomedFont != null )
				{
					this.zoomedFont.Dispose( );
					this.zoomedFont = null;
				}

				if ( this.foregroundBrush != null )
				{
					this.foregroundBrush.Dispose( );
					this.foregroundBrush = null;
				}

				if ( this.backgroundBrush != null )
				{
					this.backgroundBrush.Dispose( );
					this.backgroundBrush = null;
				}

				if ( this.shadowForegroundBrush != null )
				{
					this.shadowForegroundBrush.Dispose( );
					this.shadowForegroundBrush = null;
				}

				if ( this.shadowBackgroundBrush != null )
				{
					this.shadowBackgroundBrush.Dispose( );
					this.shadowBackgroundBrush = null;
				}

				if ( this.stringFormat != null )
				{
					this.stringFormat.Dispose( );
					this.stringFormat = null;
				}

				// Unhooked before disposal so the owned text properties cannot raise events into
				// this container.
				this.UnhookTextPropertiesEvents( );

				if ( textProperties != null )
				{
					textProperties.Dispose( );
					textProperties = null;
				}

				this.UnhookLayerFilterEvents( );
				filter = null;

				this.UnhookGraphicsEvents( );
				graphics = null;
			}

			disposed = true;
		}

		/// <summary>
		/// Component change events will raise component changed events.
		/// </summary>
		protected virtual void HookGraphicsEvents( )
		{
			if( graphics != null )
			{
				graphics.PropertyChanged += new PropertyChangedEventHandler( this.OnGdiGraphicsPropertyChanged );
			}
		}

		/// <summary>
		/// Component change events will raise component changed events.
		/// </summary>
		protected virtual void HookLayerFilterEvents()
		{
			if( filter != null )
			{
				filter.PropertyChanged += new PropertyChangedEventHandler( this.OnLayerFilterPropertyChanged );
			}
		}

		/// <summary>
		/// Component change events will raise component changed events.
		/// </summary>
		protected virtual void HookTextPropertiesEvents()
		{
			if( textProperties != null )
			{
				textProperties.ValueChanged += new StylePropertyValueChangedEventHandler( this.OnTextPropertiesValueChanged );
			}
		}

		/// <summary>
		/// Responds to default Gdi+ graphics object property changes by updating 
		/// Gdi+ objects if the design zoom level changed.
		/// </summary>
		protected virtual void OnGdiGraphicsPropertyChanged( object sender, PropertyChangedEventArgs e )
		{
			// Text, unlike outlines, rebuilds on zoom because the font size is scaled by the zoom
			// percentage.
			if( e.PropertyName == "ZoomLevel" )
			{
				NeedUpdateGdiObjects = true;
			}
			else if ( e.PropertyName == "Opacity" )
			{
				NeedUpdateGdiObjects = true;
			}
		}

		/// <summary>
		/// Responds to layer filter property changes by updating Gdi+ objects.
		/// </summary>
		protected virtual void OnLayerFilterPropertyChanged( object sender, PropertyChangedEventArgs e )
		{
			if ( e.PropertyName == "ForegroundColor" )
			{
				NeedUpdateGdiObjects = true;
			}
		}

		/// <summary>
		/// Responds to text properties value changed events by updating the property object.
		/// </summary>
		protected virtual void OnTextPropertiesValueChanged( object sender, StylePropertyValueChangedEventArgs e )
		{
			NeedUpdateGdiObjects = true;
		}

		/// <summary>
		/// Stops listening for events from the component.
		/// </summary>
		protected virtual void UnhookGraphicsEvents( )
		{
			if( graphics != null )
			{
				graphics.PropertyChanged -= new PropertyChangedEventHandler( this.OnGdiGraphicsPropertyChanged );
			}
		}

		/// <summary>
		/// Stops listening for events from the component.
		/// </summary>
		protected virtual void UnhookLayerFilterEvents()
		{
			if( filter != null )
			{
				filter.PropertyChanged -= new PropertyChangedEventHandler( this.OnLayerFilterPropertyChanged );
			}
		}

		/// <summary>
		/// Stops listening for events from the component.
		/// </summary>
		protected virtual void UnhookTextPropertiesEvents()
		{
			if( textProperties != null )
			{
				textProperties.ValueChanged -= new StylePropertyValueChangedEventHandler( this.OnTextPropertiesValueChanged );
			}
		}

		/// <summary>
		/// Creates and initializes Gdi+ objects.
		/// </summary>
		protected virtual void UpdateGdiObjects( )
		{
			if( !Disposed )
			{
				// Cleared before the rebuild because the Font getter is read further down and
				// would otherwise recurse.
				this.NeedUpdateGdiObjects = false;

				if ( this.zoomedFont != null )
				{
					this.zoomedFont.Dispose( );
					this.zoomedFont = null;
				}

				if ( this.foregroundBrush != null )
				{
					this.foregroundBrush.Dispose( );
					this.foregroundBrush = null;
				}

				if ( this.backgroundBrush != null )
				{
					this.backgroundBrush.Dispose( );
					this.backgroundBrush = null;
				}

				if ( this.shadowForegroundBrush != null )
				{
					this.shadowForegroundBrush.Dispose( );
					this.shadowForegroundBrush = null;
				}

				if ( this.shadowBackgroundBrush != null )
				{
					this.shadowBackgroundBrush.Dispose( );
					this.shadowBackgroundBrush = null;
				}

				if ( this.stringFormat != null )
				{
					this.stringFormat.Dispose( );
					this.stringFormat = null;
				}

				TextProperties tp = this.Properties;

				if ( tp != null )
				{
					// Zoom is a percentage; at exactly 100 no copy is made. Example: a 10 pt font
					// at zoom 150 becomes 15 pt in the same unit.
					if ( graphics.ZoomLevel != 100.0 )
					{
						Font baseFont = tp.Font;

						if ( baseFont != null )
						{
							zoomedFont = new Font( baseFont.FontFamily, baseFont.Size *
								( float )( graphics.ZoomLevel / 100.0 ), baseFont.Style, baseFont.Unit );
						}
					}

					LayerFilter lfilter = this.Filter;

					Color tpColor = tp.BackgroundColor;

					// Opacity is applied only to non-empty colours, keeping Empty distinguishable
					// for the checks that follow.
					if ( tpColor != Color.Empty )
					{
						if ( graphics.Opacity != 1.0f )
						{
							tpColor = Color.FromArgb( ( int )( tpColor.A * graphics.Opacity ), tpColor );
						}
					}

					// Empty or fully transparent backgrounds get no brush, so BackgroundBrush may
					// be null.
					if ( tpColor != Color.Empty && tpColor != Color.Transparent )
					{
						backgroundBrush = new SolidBrush( tpColor );
					}

					// A filter colour overrides the text colour and turns off both shadow brushes.
					if ( lfilter != null && lfilter.ForegroundColor != Color.Empty )
					{
						Color foreColor = lfilter.ForegroundColor;

						if ( foreColor != Color.Empty )
						{
							if ( graphics.Opacity != 1.0f )
							{
								foreColor = Color.FromArgb( ( int )( foreColor.A * graphics.Opacity ), foreColor );
							}
						}

						foregroundBrush = new SolidBrush( foreColor );
						shadowForegroundBrush = null;
						shadowBackgroundBrush = null;
					}
					else
					{
						Color tpForeColor = tp.Color;

						// An empty text colour leaves ForegroundBrush null, which also prevents a
						// shadow foreground.
						if ( tpForeColor != Color.Empty )
						{
							if ( graphics.Opacity != 1.0f )
							{
								tpForeColor = Color.FromArgb( ( int )( tpForeColor.A * graphics.Opacity ), tpForeColor );
							}

							foregroundBrush = new SolidBrush( tpForeColor );
						}

						Color tpShadowColor = tp.ShadowColor;

						if ( tp.ShadowColor != Color.Empty && foregroundBrush != null )
						{
							if ( tpShadowColor != Color.Empty )
							{
								if ( graphics.Opacity != 1.0f )
								{
									tpShadowColor = Color.FromArgb( ( int )( tpShadowColor.A * graphics.Opacity ), tpShadowColor );
								}
							}

							// A shadow is skipped only when the faded colour equals Transparent
							// exactly; a low-alpha colour still produces a brush.
							if ( tpShadowColor != Color.Transparent )
							{
								shadowForegroundBrush = ( Brush )foregroundBrush.Clone( );
								( ( SolidBrush )shadowForegroundBrush ).Color = tpShadowColor;
							}
						}

						// The shadow background uses the shadow colour, and it runs even when the
						// shadow colour is Empty, giving a brush with Empty colour.
						if ( tpShadowColor != Color.Transparent && backgroundBrush != null )
						{
							shadowBackgroundBrush = ( Brush )backgroundBrush.Clone( );
							( ( SolidBrush )shadowBackgroundBrush ).Color = tpShadowColor;
						}
					}

					this.stringFormat = tp.GetStringFormat( );

					Graphics g = this.GdiGraphics.Graphics;

					if ( tp.EnableAntialiasing )
					{
						// Antialiasing is applied only at 4 points or more, measured on the zoomed
						// font; smaller text falls back to the system default.
						if ( this.Font.SizeInPoints >= 4 )
						{
							g.TextRenderingHint = TextRenderingHint.AntiAlias;
						}
						else
						{
							g.TextRenderingHint = TextRenderingHint.SystemDefault;
						}
					}
					else
					{
						g.TextRenderingHint = TextRenderingHint.SingleBitPerPixelGridFit;
					}
				}
			}
		}
	}
}
