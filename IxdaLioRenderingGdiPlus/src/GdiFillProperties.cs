namespace IxdaLio.Rendering.GdiPlus
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Drawing.Imaging;
	using IxdaLio.CycadDOM;
	using IxdaLio.CycadDOM.Measurement;

    /// <summary>
    /// Lazily builds the fill and shadow brushes from FillProperties, the target GdiGraphics and an
    /// optional monochrome LayerFilter. Changes only set a dirty flag, and the brushes are rebuilt
    /// on the next Brush or ShadowBrush read.
    /// </summary>
    public class GdiFillProperties : IDisposable
    {
        //--------------------------------------------------

        #region Private Data Members

		private Brush brush;
        private bool disposed;
		private RectangleF fillBounds;
		private FillProperties fillProperties;
        private LayerFilter filter;
	    private GdiGraphics graphics;
        private bool needUpdateGdiObjects;
		private Brush shadowBrush;

        #endregion //  Private Data Members

        //--------------------------------------------------

        #region Construction/Destruction

		/// <summary>
		/// The default constructor prevents creation without a graphics object.
		/// </summary>
		private GdiFillProperties()
		{
			this.fillProperties = new FillProperties();
			this.fillBounds = RectangleF.Empty;
			this.needUpdateGdiObjects = true;
			this.graphics = null;

			// graphics is null here, so no graphics handler is attached in this constructor.
			this.HookGraphicsEvents();
			this.HookFillPropertiesEvents();
		}


		/// <summary>
		/// Creates an instance of the GdiFillProperties class.
		/// </summary>
		/// <param name="graphics">The GdiGraphics for this instance.</param>
		public GdiFillProperties(GdiGraphics graphics)
		{
			this.fillProperties = new FillProperties();
			this.fillBounds = RectangleF.Empty;
			this.needUpdateGdiObjects = true;
			this.graphics = graphics;

			this.HookGraphicsEvents();
			this.HookFillPropertiesEvents();
		}


        /// <summary>
        /// Releases all resources, and prepares this object for destruction.
        /// </summary>
        public virtual void Dispose()
        {
            if (!this.disposed)
            {
                if (this.brush != null)
                {
                    this.brush.Dispose();
                    this.brush = null;
                }

                if (this.shadowBrush != null)
                {
                    this.shadowBrush.Dispose();
                    this.shadowBrush = null;
                }

				// Handlers are detached before the properties are disposed so that they no longer
				// raise events into this disposed object.
				this.UnhookFillPropertiesEvents();
                if (this.fillProperties != null)
                {
                    this.fillProperties.Dispose();
                    this.fillProperties = null;
                }

				this.UnhookLayerFilterEvents();
                this.filter = null;

                this.UnhookGraphicsEvents();
				this.graphics = null;
            }

            this.disposed = true;
        }


		/// <summary>
		/// Hooks up fill properties events.
		/// </summary>
		protected virtual void HookFillPropertiesEvents()
		{
			if (this.fillProperties != null)
			{
				this.fillProperties.ValueChanged += new StylePropertyValueChangedEventHandler(OnFillPropertiesValueChanged);
			}
		}


		/// <summary>
		/// Hooks up graphics events.
		/// </summary>
		protected virtual void HookGraphicsEvents()
		{
			if (this.graphics != null)
			{
				this.graphics.PropertyChanged += new PropertyChangedEventHandler(OnGdiGraphicsPropertyChanged);
			}
		}


        /// <summary>
        /// Hooks up layer filter events.
        /// </summary>
        protected virtual void HookLayerFilterEvents()
        {
            if (this.filter != null)
            {
                this.filter.PropertyChanged += new PropertyChangedEventHandler(OnLayerFilterPropertyChanged);
            }
        }


		/// <summary>
		/// Called when any of the properties have changed.
		/// </summary>
		/// <param name="sender">The object which fired the event.</param>
		/// <param name="e">The event arguments describing the change.</param>
		protected virtual void OnFillPropertiesValueChanged(object sender, StylePropertyValueChangedEventArgs e)
		{
			this.NeedUpdateGdiObjects = true;
		}


		/// <summary>
		/// Called when the rendering engine fires a PropertyChanged event.
		/// </summary>
		/// <param name="sender">The engine that fired the event.</param>
		/// <param name="e">The PropertyChangedEventArgs object containing the name of the property and it's new value.</param>
		protected virtual void OnGdiGraphicsPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Opacity is applied to every colour, so a change must rebuild the brushes; other
			// graphics properties do not affect them.
			if (e.PropertyName == "Opacity")
			{
				this.NeedUpdateGdiObjects = true;
			}
		}


        /// <summary>
        /// Called when the filter fires a PropertyChanged event.
        /// </summary>
        /// <param name="sender">The filter that fired the event.</param>
        /// <param name="e">The PropertyChangedEventArgs object containing the name of the property and it's new value.</param>
        protected virtual void OnLayerFilterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the filter's BackgroundColor affects the brushes, since it replaces the fill
            // colour.
            if (e.PropertyName == "BackgroundColor")
            {
                this.NeedUpdateGdiObjects = true;
            }
        }


		/// <summary>
		/// Unhooks fill properties events.
		/// </summary>
		protected virtual void UnhookFillPropertiesEvents()
		{
			if (this.fillProperties != null)
			{
				this.fillProperties.ValueChanged -= new StylePropertyValueChangedEventHandler(OnFillPropertiesValueChanged);
			}
		}


		/// <summary>
		/// Unhooks graphics events.
		/// </summary>
		protected virtual void UnhookGraphicsEvents()
		{
			if (this.graphics != null)
			{
				this.graphics.PropertyChanged -= new PropertyChangedEventHandler(OnGdiGraphicsPropertyChanged);
			}
		}

		/// <summary>
        /// Unhooks layer filter events.
		/// </summary>
        protected virtual void UnhookLayerFilterEvents()
        {
            if (this.filter != null)
            {
                this.filter.PropertyChanged -= new PropertyChangedEventHandler(OnLayerFilterPropertyChanged);
            }
        }

		/// <summary>
		/// Updates the GdiObjects such as Brush, Pen, etc.
		/// </summary>
		protected virtual void UpdateGdiObjects()
		{
			if (this.Disposed)
			{
				return;
			}

			// The flag is cleared first, so each early return below still counts as an update; a
			// reader then gets a null brush until the next change.
			this.NeedUpdateGdiObjects = false;

			if (this.brush != null)
			{
				// Old brushes are always released, so a fill that now produces no brush leaves
				// null rather than a stale brush.
				this.brush.Dispose();
				this.brush = null;
			}

			if (this.shadowBrush != null)
			{
				this.shadowBrush.Dispose();
				this.shadowBrush = null;
			}

			const float HalfTurn = 180; // The value of half a turn, in degrees
			float angle;
			WrapMode gradientWrapMode;

			FillProperties fillProperties = this.Properties;
			if (fillProperties == null)
			{
				return;
			}

            LayerFilter filter = this.Filter;

			FillType fillType = fillProperties.Type;
			if (fillType == FillType.NoFill)
			{
				return;
			}
			
			Color foregroundColor    = fillProperties.Color;
            // A filter colour forces a solid fill in that colour, which means monochrome output
            // ignores gradients, hatches and images.
            if (filter != null &&
                filter.BackgroundColor != Color.Empty)
            {
                foregroundColor = filter.BackgroundColor;

                //  Since the rendering is monochrome, we don't want gradients, etc...
                //  Rendering is thus in solid color only.
                fillType = FillType.Color;
            }

            // Opacity scales the alpha channel; e.g. alpha 255 at opacity 0.5 becomes 127 after
            // truncation.
            if (foregroundColor != Color.Empty && this.graphics.Opacity != 1)
            {
                foregroundColor = Color.FromArgb((int)(foregroundColor.A * this.graphics.Opacity), foregroundColor);
            }

			Color backgroundColor = fillProperties.EndColor;
			if (backgroundColor != Color.Empty && this.graphics.Opacity != 1)
			{
              backgroundColor = Color.FromArgb((int)(backgroundColor.A * this.graphics.Opacity), backgroundColor);
			}

			RectangleF bounds = this.fillBounds;
			
			switch (fillType)
			{
				case FillType.Color:
					if (foregroundColor != Color.Empty)
					{
						this.brush = new SolidBrush(foregroundColor);
					}
					break;

				case FillType.Hatched:
					if (fillProperties.HatchType != HatchType.None)
					{
						this.brush = new HatchBrush(fillProperties.HatchType, foregroundColor, backgroundColor);
					}
					break;

				case FillType.Image:
					if (fillProperties.Image != null)
					{
						// Stretch is not a tiling mode, so the image is clamped and then scaled to
						// the bounds below; other modes are used as the wrap mode.
						WrapMode wrapMode = WrapMode.Clamp;
						bool zoomToFit = fillProperties.ImageWrapMode == ImageWrapMode.Stretch;
						if (!zoomToFit)
						{
							wrapMode = fillProperties.ImageWrapMode;
						}

						ImageAttributes imageAttributes = new ImageAttributes();
						imageAttributes.SetWrapMode(wrapMode);

						ColorMap[] remapTable =
						{
							new ColorMap(),
						};
				        // The remap targets ColorAdjustType.Pen only, so it does not recolour this
				        // texture brush's output.
				        remapTable[0].OldColor = this.Properties.EndColor;
				        remapTable[0].NewColor = this.Properties.Color;

						imageAttributes.SetRemapTable(remapTable, ColorAdjustType.Pen);

						this.brush = new TextureBrush(fillProperties.Image.Image, new RectangleF(PointF.Empty, fillProperties.Image.Image.Size), imageAttributes);

						//  Adjust for DPI
						float scaleX = (float)(new Scale(UnitPixel.FromPixel(1, this.GdiGraphics.DpiX, this.GdiGraphics.UnitType), 
					                       new MeasurementUnit(this.GdiGraphics.GraphicsUnitToMeasurementUnit(1), this.GdiGraphics.UnitType))).Value;
                        float scaleY = (float)(new Scale(UnitPixel.FromPixel(1, this.GdiGraphics.DpiY, this.GdiGraphics.UnitType), 
					                       new MeasurementUnit(this.GdiGraphics.GraphicsUnitToMeasurementUnit(1), this.GdiGraphics.UnitType))).Value;

						//  If ZoomToFit option is activated, scale to fit the bounds
						if (zoomToFit)
						{
							// Reduces to bounds size divided by image size; e.g. bounds 200 wide
							// over a 100 pixel image gives 2. The DPI factor cancels out.
							scaleX *= (bounds.Width  / (fillProperties.Image.Image.Width  * scaleX));
							scaleY *= (bounds.Height / (fillProperties.Image.Image.Height * scaleY));
		                }

						((TextureBrush)this.brush).ScaleTransform(scaleX, scaleY, MatrixOrder.Append);
						((TextureBrush)this.brush).TranslateTransform(bounds.X, bounds.Y, MatrixOrder.Append);
					}
                    break;

				case FillType.Gradient:
                    // Zero width or height is checked because LinearGradientBrush throws on an
                    // empty rectangle and the diagonal angles divide by the height.
                    if (fillProperties.GradientType == GradientType.None ||
                        bounds.Height == 0 ||
                        bounds.Width == 0)
					{
						//  Must have a gradient selected, and needs the control to have a size
						break;
					}

                    if (fillProperties.GradientType == GradientType.Rectangle)
                    {
                        //  we can only do this with GraphicsPath
                        GraphicsPath gp = new GraphicsPath();

                        using (gp)
                        {
                            gp.AddRectangle(bounds);
                            // Rectangle gradients use the fill colour at the centre, shading to
                            // the end colour at the edges.
                            this.brush              = new PathGradientBrush(gp);
                            ((PathGradientBrush)this.brush).CenterColor     = foregroundColor;
                            Color[] colors      = new Color[1] { backgroundColor };
                            ((PathGradientBrush)this.brush).SurroundColors  = colors;
                        }
                        break;
                    }

					angle           = 0.0F;
					gradientWrapMode    = WrapMode.Clamp;
					switch (fillProperties.GradientType)
					{
				        //  horizontal
						case GradientType.Horizontal:					
							angle = 0.0F;
							break;

						//  vertical
						case GradientType.Vertical:
							angle = 90.0F;
							break;

						//  diagonal
						case GradientType.DiagonalUp:
							// Angle whose tangent is width / height, in degrees; e.g. bounds 100 x
							// 100 give 45 and DiagonalDown gives 180 - 45 = 135.
							angle = (float)(Math.Atan(bounds.Width / bounds.Height) * HalfTurn / Math.PI);
							break;

						//  diagonal, from top-right to bottom-left
						case GradientType.DiagonalDown:
							angle = (float)(HalfTurn - (Math.Atan(bounds.Width / bounds.Height) * HalfTurn / Math.PI));
							break;

					    //	horizontal, from left to right and left to right
						case GradientType.CascadedHorizontal:
							angle   = 0;
							gradientWrapMode    = WrapMode.TileFlipX;
							// Half-width with a flip tile mirrors the gradient, so it runs from
							// one colour to the other and back across the whole bounds.
							bounds.Width        /= 2.0F;
							break;

						//  vertical, from top to bottom and top to bottom
						case GradientType.CascadedVertical:
							angle   = 90.0F;
							// TileFlipX is used here as well, while the height is halved.
							gradientWrapMode    = WrapMode.TileFlipX;
							bounds.Height       /= 2.0F;
							break;

				        //  if new members are added, they get handled here:
				        default:
				            throw new NotSupportedException(String.Format("Support for GradientType.{0} not implemented", fillProperties.GradientType));
					}

					this.brush = new LinearGradientBrush(bounds, foregroundColor, backgroundColor, angle);
					if (gradientWrapMode != WrapMode.Clamp)
					{
						((LinearGradientBrush)this.brush).WrapMode = gradientWrapMode;
					}
					((LinearGradientBrush)this.brush).GammaCorrection = fillProperties.EnableGammaCorrection;
					break;

				default:
					throw new NotSupportedException(String.Format("Support for FillType.{0} not implemented", fillType));
			}
			this.graphics.ScaleGradientBrush(this.brush);

            // A monochrome filter suppresses the shadow, so ShadowBrush is null while a filter
            // colour is set.
            if (filter != null &&
                filter.BackgroundColor != Color.Empty)
            {
                // Don't draw shadow
            }
            else
            {
                Color shadowColor = fillProperties.ShadowColor;
			    if (shadowColor != Color.Empty)
			    {
                    if (shadowColor != Color.Empty && this.graphics.Opacity != 1)
                    {
                        shadowColor = Color.FromArgb((int)(shadowColor.A * this.graphics.Opacity), shadowColor);
                    }
				    this.shadowBrush = new SolidBrush(shadowColor);
			    }
            }
		}

		#endregion

		//--------------------------------------------------

		#region Public Properties

		/// <summary>
		/// Gets the Brush used for the fill.
		/// </summary>
		public virtual Brush Brush
		{
			get
			{
				if (this.NeedUpdateGdiObjects) // Lazy invalidation
				{
					this.UpdateGdiObjects();
				}

				return this.brush;
			}
		}


        /// <summary>
        /// Gets whether the fill renderer was disposed.
        /// </summary>
        public bool Disposed
        {
            get
            {
                return this.disposed;
            }
        }

		/// <summary>
		/// Gets or sets the new fill bounds for the object.
		/// </summary>
		public virtual RectangleF FillBounds
		{
			get
			{
				return this.fillBounds;
			}
			set
			{
				// Setting equal bounds does nothing, so repeating the same layout keeps the cached
				// brush.
				if (!this.fillBounds.Equals(value))
				{
					this.fillBounds = value;
					
					// We fixup the bounds if either the width or the height is less than zero
					if (value.Width < 0F && value.Height < 0F)
					{
						this.fillBounds = new RectangleF(new PointF(value.X + value.Width, value.Y + value.Height), new SizeF(-value.Width, -value.Height));
					}
					else if (value.Width < 0F)
					{
						this.fillBounds = new RectangleF(new PointF(value.X + value.Width, value.Y), new SizeF(-value.Width, value.Height));
					}
					else if (value.Height < 0F)
					{
						this.fillBounds = new RectangleF(new PointF(value.X, value.Y + value.Height), new SizeF(value.Width, -value.Height));
					}
					
					// Only invalidate the Brush when it's a Gradient or a Texture
					
					if (this.Properties != null &&
                        ((this.Properties.Type == FillType.Gradient && 
                            (this.Properties.GradientType != GradientType.None) ||
						 (this.Properties.Type == FillType.Image && this.Properties.Image != null))))
					{
						this.NeedUpdateGdiObjects = true;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the current Filter applied to results.
		/// </summary>
		public virtual LayerFilter Filter
		{
			get
			{
				return this.filter;
			}
			set
			{
                if (this.filter != value)
				{
					this.UnhookLayerFilterEvents();

                    // Swapping between two filters with the same colour keeps the brushes; adding
                    // or removing a filter always rebuilds them.
                    bool invalidate = (this.filter == null ||
                                       value == null ||
                                       this.filter.BackgroundColor != value.BackgroundColor);

					this.filter = value;

					this.HookLayerFilterEvents();

					if (invalidate)
					{
                        this.NeedUpdateGdiObjects = true;
					}
				}
			}
		}

        /// <summary>
        /// Gets the GDI Graphics object.
        /// </summary>
        protected virtual GdiGraphics GdiGraphics
        {
            get
            {
                return this.graphics;
            }
        }

		/// <summary>
		/// Gets or sets whether the Brush objects need to be updated.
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
		/// Gets or sets the FillProperties of the shape.
		/// </summary>
		public virtual FillProperties Properties
		{
			get
			{
				return this.fillProperties;
			}
			set
			{
				// Unhook FillProperties events
				this.UnhookFillPropertiesEvents();
				
				bool invalidateGdiObjects = true;

				// Assigning the owned instance itself clears any external source (the true
				// argument's meaning is not shown) and forces a rebuild.
				if (this.fillProperties == value)
				{
                    if (this.fillProperties.ExternalSource == null)
                    {
    					this.HookFillPropertiesEvents();
					    return;
                    }
                    this.fillProperties.SetExternalSource(null, true);
				}
                else if (this.fillProperties.ExternalSource == value &&
                         this.fillProperties.HasLocalValue == false)
                {
					this.HookFillPropertiesEvents();
					return;
				}
				else
				{
					// When the brush is current and the values compare equal, the cached brushes
					// are kept.
					if (this.NeedUpdateGdiObjects == false &&
						value != null && 
						this.fillProperties.CompareValue(value))
					{
				        //  Since the objects are the 'same', we can avoid invalidating
						//  the GDI Brush, and simply reference it again
						invalidateGdiObjects = false;
					}

					// The given properties become an external source of the owned instance rather
					// than replacing it, so the owned instance stays the one whose events are
					// hooked and disposed.
					this.fillProperties.SetExternalSource(value, false);
				}

				if (invalidateGdiObjects)
				{
					this.NeedUpdateGdiObjects = true;
				}

				// Rehook our FillProperties events.
				this.HookFillPropertiesEvents();
			}
		}


		/// <summary>
		/// Gets the Brush used for the Shadow fill.
		/// </summary>
		public virtual Brush ShadowBrush
		{
			get
			{
				if (this.NeedUpdateGdiObjects) // Lazy invalidation
				{
					this.UpdateGdiObjects();
				}

				return this.shadowBrush;
			}
		}


		#endregion
	}
}
