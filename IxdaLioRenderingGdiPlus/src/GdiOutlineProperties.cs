using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Measurement;



namespace IxdaLio.Rendering.GdiPlus
{
	/// <summary>
	/// Represents Gdi+ outline properties container.
	/// </summary>
	public class GdiOutlineProperties : IDisposable
	{
		/// <summary>
		/// Indicates whether this container has been disposed of.
		/// </summary>
		private bool disposed;

		/// <summary>
		/// The pen without dash pattern and compound array.
		/// </summary>
		private Pen emergencyPen;

		/// <summary>
		/// The layer filter associated with rendering.
		/// </summary>
		private LayerFilter filter;

		/// <summary>
		/// The default Gdi+ graphics object.
		/// </summary>
		private GdiGraphics graphics;

		/// <summary>
		/// Indicates whether the Gdi+ objects need to be updated.
		/// </summary>
		private bool needUpdateGdiObjects;

		/// <summary>
		/// The underlying .NET outline properties representation.
		/// </summary>
		private OutlineProperties outlineProperties;

		/// <summary>
		/// The pen used to render outline properties.
		/// </summary>
		private Pen pen;

		/// <summary>
		/// The pen used to render outline properties shadows.
		/// </summary>
		private Pen shadowPen;

		/// <summary>
		/// Private parameterless constructor to prevent use.
		/// </summary>
		private GdiOutlineProperties( )
		{
			// Builds its own properties object and marks the Gdi+ objects stale, so the first Pen,
			// ShadowPen or EmergencyPen read creates them.
			this.outlineProperties = new OutlineProperties( );
			this.needUpdateGdiObjects = true;
			this.graphics = null;

			this.HookGraphicsEvents( );
			this.HookOutlinePropertiesEvents( );
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// 
		/// <param name="graphics">
		/// The default Gdi+ graphics object.
		/// </param>
		public GdiOutlineProperties( GdiGraphics graphics )
		{
			// This container owns the properties object it creates here; Properties only redirects
			// it to an external source and never swaps the instance, so the event hooks stay on
			// one object.
			this.outlineProperties = new OutlineProperties( );
			this.needUpdateGdiObjects = true;
			this.graphics = graphics;
			
			// Graphics may be null, in which case no opacity events arrive; UpdateGdiObjects still
			// dereferences the graphics object once properties exist.
			this.HookGraphicsEvents( );
			this.HookOutlinePropertiesEvents( );
		}

		/// <summary>
		/// The dash patterns of line types resulting from multiple entity types.
		/// </summary>
		private static Hashtable GeneratedDashPatterns = new Hashtable( );

		/// <summary>
		/// The compound array patterns of line types resulting from  multiple entity types.
		/// <remarks>Note that the value 1 should always appear at the end of the array.</remarks>
		/// </summary>
		private static Hashtable GeneratedCompoundPatterns = new Hashtable( );

		/// <summary>
		/// Gets a value indicating whether this Gdi+ outline properties 
		/// container has been disposed of.
		/// </summary>
		public bool Disposed
		{
			get
			{
				return disposed;
			}
		}

		/// <summary>
		/// Gets the Gdi+ emergency pen, which has neither dash pattern nor compound array.
		/// </summary>
		protected internal virtual Pen EmergencyPen
		{
			get
			{
				// Pens are built lazily: any change only raises the flag, and the next read of a
				// pen rebuilds all three together.
				if ( NeedUpdateGdiObjects )
				{
					UpdateGdiObjects( );
				}

				return emergencyPen;
			}
		}

		/// <summary>
		/// Gets or sets the layer filter of which associated with rendering.
		/// </summary>
		/// <value>The layer filter of which associated with rendering.</value>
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
					// Unhook before replacing the filter so the old filter no longer marks this
					// container stale.
					this.UnhookLayerFilterEvents( );

					// A rebuild is only needed when the effective override colour can change;
					// swapping between two filters with the same ForegroundColor keeps the current
					// pens.
					bool needUpdate = filter == null || value == null || filter.ForegroundColor != value.ForegroundColor;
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
		/// Gets the Gdi+ pen used to render outline properties.
		/// </summary>
		public virtual Pen Pen
		{
			get
			{
				if ( NeedUpdateGdiObjects )
				{
					UpdateGdiObjects( );
				}

				return pen;
			}
		}

		/// <summary>
		/// Gets or sets the underlying .NET outline properties representation.
		/// </summary>
		public virtual OutlineProperties Properties
		{
			get
			{
				return outlineProperties;
			}
			set
			{
				// Events are unhooked for the whole setter and re-hooked on every exit path, so
				// SetExternalSource changes made here do not also fire the change handler.
				this.UnhookOutlinePropertiesEvents( );

				bool needUpdate = true;
				
				// Assigning the own instance detaches any external source and reverts to local
				// values; if there was none, nothing changes and no rebuild is needed.
				if ( outlineProperties == value )
				{
					if ( outlineProperties.ExternalSource == null )
					{
						this.HookOutlinePropertiesEvents( );
						return;
					}
					else
					{
						outlineProperties.SetExternalSource( null, true );
					}
				}
				else if ( outlineProperties.ExternalSource == value &&
					!outlineProperties.HasLocalValue )
				{
					this.HookOutlinePropertiesEvents( );
					return;
				}
				else
				{
					// The rebuild is skipped only when the pens are current and the new source has
					// equal values; a pending update must stay pending.
					if ( !NeedUpdateGdiObjects && value != null &&
						 outlineProperties.CompareValue( value ) )
					{
						needUpdate = false;
					}

					outlineProperties.SetExternalSource( value, false );
				}

				if ( needUpdate )
				{
					NeedUpdateGdiObjects = true;
				}

				this.HookOutlinePropertiesEvents( );
			}
		}

		/// <summary>
		/// Gets the Gdi+ pen used to render outline properties shadows.
		/// </summary>
		public virtual Pen ShadowPen
		{
			get
			{
				if ( NeedUpdateGdiObjects )
				{
					UpdateGdiObjects( );
				}

				return shadowPen;
			}
		}

		/// <summary>
		/// Releases the resources (other than memory) used by this Gdi+ outline properties container.
		/// </summary>
		public virtual void Dispose( )
		{
			// Safe to call more than once; the second call only sets the flag again.
			if ( !disposed )
			{
				if ( pen != null )
				{
					pen.Dispose( );
					pen = null;
				}

				if ( shadowPen != null )
				{
					shadowPen.Dispose( );
					shadowPen = null;
				}

				if ( emergencyPen != null )
				{
					emergencyPen.Dispose( );
					emergencyPen = null;
				}

				// Unhook before disposing so the owned properties object cannot call back into a
				// half-torn-down container.
				if ( outlineProperties != null )
				{
					this.UnhookOutlinePropertiesEvents( );
					outlineProperties.Dispose( );
					outlineProperties = null;
				}

				if ( filter != null )
				{
					this.UnhookLayerFilterEvents( );
					filter = null;
				}

				this.UnhookGraphicsEvents( );
				graphics = null;
			}

			disposed = true;
		}

		/// <summary>
		/// Gets a float array representing the compound style.
		/// </summary>
		/// <param name="compoundStyle">
		/// Requested LineCompoundStyle.
		/// </param>
		/// 
		/// <returns>
		/// Array of float's representing compound style.
		/// </returns>
		protected static float[] GetCompoundArray( LineCompoundStyle compoundStyle )
		{
			// The cache is static and shared by all instances and threads, so lookup and insert
			// happen under one lock; callers receive the shared array and must not modify it.
			lock ( GeneratedCompoundPatterns )
			{
				if ( GeneratedCompoundPatterns.Contains( compoundStyle ) )
				{
					return ( float[] )GeneratedCompoundPatterns[ compoundStyle ];
				}
				
				// Single stays null and is cached as null; Contains still finds it, so the switch
				// is not re-entered.
				float[] compoundArray = null;

				switch ( compoundStyle )
				{
					// Compound arrays are ascending fractions of the pen width in pairs of start
					// and end of each band, beginning at 0 and ending at 1. Example: Double draws
					// 0 to 0.25 and 0.75 to 1, two quarter-width lines with a half-width gap.
					case LineCompoundStyle.Double :
					{
						compoundArray = new float[] { 0.0f, 0.25f, 0.75f, 1.0f };

						break;
					}
					case LineCompoundStyle.ThinThick :
					{
						compoundArray = new float[] { 0.0f, ( float )( 1.0 / 6.0 ), ( float )( 5.0 / 6.0 ), 1.0f };

						break;
					}
					case LineCompoundStyle.ThickThin :
					{
						compoundArray = new float[] { 0.0f, ( float )( 1.0 / 3.0 ), ( float )( 2.0 / 3.0 ), 1.0f };
						
						break;
					}
					case LineCompoundStyle.TripleThinThickThin :
					{
						compoundArray = new float[] { 0.0f, ( float )( 1.0 / 3.0 ), ( float )( 5.0 / 6.0 ), 1.0f };
						
						break;
					}
					case LineCompoundStyle.TripleThickThinThick :
					{
						compoundArray = new float[] { 0.0f, ( float )( 1.0 / 6.0 ), ( float )( 2.0 / 3.0 ), 1.0f };
						
						break;
					}
					// Six entries give three bands. Example: 0.15 to 0.425 is the middle band,
					// 0.275 of the width.
					case LineCompoundStyle.QuadThinThickThinThick :
					{
						compoundArray = new float[] { 0.0f, 0.15f, 0.425f, 0.575f, 0.85f, 1.0f };

						break;
					}
					case LineCompoundStyle.QuadThickThinThickThin :
					{
						compoundArray = new float[] { 0.0f, 0.1f, 0.45f, 0.55f, 0.9f, 1.0f };
						
						break;
					}
					case LineCompoundStyle.QuadThinThinThickThick :
					{
						compoundArray = new float[] { 0.0f, 0.2f, 0.4f, 0.6f, 0.8f, 1.0f };
						
						break;
					}
					case LineCompoundStyle.QuadThickThickThinThin :
					{
						compoundArray = new float[] { 0.0f, 0.1f, 0.4f, 0.6f, 0.9f, 1.0f };
						
						break;
					}
					case LineCompoundStyle.QuadThinThickThickThin :
					{
						compoundArray = new float[] { 0.0f, 0.2f, 0.45f, 0.55f, 0.8f, 1.0f };
						
						break;
					}
					case LineCompoundStyle.Single :
					{
						break;
					}
					default :
					{
						// Unknown styles throw before anything is cached, so every call for them
						// throws again.
						throw new NotImplementedException( string.Format(
							"Support for LineCompoundStyle.{0} not implemented",
							compoundStyle ) );
					}
				}

				GeneratedCompoundPatterns[ compoundStyle ] = compoundArray;
				return compoundArray;
			}
		}

		/// <summary>
		/// Gets a float array representing the dash pattern.
		/// </summary>
		/// <param name="dashStyle">
		/// Requested LineDashStyle.
		/// </param>
		/// 
		/// <returns>
		/// Array of float's representing dash pattern.
		/// </returns>
		protected static float[] GetDashPattern( LineDashStyle dashStyle )
		{
			float[] dashPattern = null;

			// Same shared-cache rule as the compound arrays: one static table, guarded by its own
			// lock, and Solid is cached as null.
			lock ( GeneratedDashPatterns )
			{
				if ( GeneratedDashPatterns.Contains( dashStyle ) )
				{
					return ( float[] )GeneratedDashPatterns[ dashStyle ];
				}
				
				switch ( dashStyle )
				{
					// Dash patterns alternate dash and gap lengths, which Gdi+ scales by the pen
					// width. Example: Dashed at width 2 gives 10-unit dashes and 4-unit gaps.
					case LineDashStyle.Dashed :
					{
						dashPattern = new float[] { 5.0f, 2.0f };

						break;
					}
					case LineDashStyle.Dotted :
					{
						dashPattern = new float[] { 2.0f, 2.0f };
						
						break;
					}
					case LineDashStyle.DashDot :
					{
						dashPattern = new float[] { 5.0f, 2.0f, 2.0f, 2.0f };

						break;
					}
					case LineDashStyle.DashDotDot :
					{
						dashPattern = new float[] { 5.0f, 2.0f, 2.0f, 2.0f, 2.0f, 2.0f };

						break;
					}
					case LineDashStyle.DashDotDash :
					{
						dashPattern = new float[] { 5.0f, 2.0f, 5.0f, 2.0f, 2.0f, 2.0f };

						break;
					}
					case LineDashStyle.LongDashed :
					{
						dashPattern = new float[] { 10.0f, 2.0f };
						
						break;
					}
					case LineDashStyle.LongDashDot :
					{
						dashPattern = new float[] { 10.0f, 2.0f, 3.0f, 2.0f };
						
						break;
					}
					case LineDashStyle.LongDashDotDot :
					{
						dashPattern = new float[] { 10.0f, 2.0f, 3.0f, 2.0f, 3.0f, 2.0f };
						
						break;
					}
					case LineDashStyle.LongDashDotDash :
					{
						dashPattern = new float[] { 10.0f, 2.0f, 10.0f, 2.0f, 3.0f, 2.0f };
						
						break;
					}
					case LineDashStyle.LongDashShortDash :
					{
						dashPattern = new float[] { 15.0f, 2.0f };
						
						break;
					}
					case LineDashStyle.LongDashShortDashDot :
					{
						dashPattern = new float[] { 15.0f, 2.0f, 5.0f, 2.0f };
						
						break;
					}
					case LineDashStyle.LongDashShortDashDotDot :
					{
						dashPattern = new float[] { 15.0f, 2.0f, 5.0f, 2.0f, 5.0f, 2.0f };
						
						break;
					}
					case LineDashStyle.LongDashShortDashDotDash :
					{
						dashPattern = new float[] { 15.0f, 2.0f, 15.0f, 2.0f, 5.0f, 2.0f };
						
						break;
					}
					case LineDashStyle.ShortDashed :
					{
						dashPattern = new float[] { 3.0f, 2.0f };
						
						break;
					}
					case LineDashStyle.ShortDashDot :
					{
						dashPattern = new float[] { 3.0f, 2.0f, 2.0f, 2.0f };
						
						break;
					}
					case LineDashStyle.ShortDashDotDot :
					{
						dashPattern = new float[] { 3.0f, 2.0f, 2.0f, 2.0f, 2.0f, 2.0f };
						
						break;
					}
					case LineDashStyle.ShortDashDotDash :
					{
						dashPattern = new float[] { 3.0f, 2.0f, 3.0f, 2.0f, 2.0f, 2.0f };
						
						break;
					}
					case LineDashStyle.Solid :
					{
						break;
					}
					default :
					{
						throw new NotImplementedException( string.Format(
							"Support for LineDashStyle.{0} not implemented",
							dashStyle ) );
					}
				}

				GeneratedDashPatterns[ dashStyle ] = dashPattern;
			}

			return dashPattern;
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
		protected virtual void HookOutlinePropertiesEvents( )
		{
			if( outlineProperties != null )
			{
				outlineProperties.ValueChanged += new StylePropertyValueChangedEventHandler( this.OnOutlinePropertiesValueChanged );
			}
		}

		/// <summary>
		/// Responds to default Gdi+ graphics object property changes by updating 
		/// Gdi+ objects if the opacity changed.
		/// </summary>
		/// 
		/// <param name="sender">
		/// The object from which the event originated.
		/// </param>
		/// 
		/// <param name="e">
		/// Event arguments.
		/// </param>
		protected virtual void OnGdiGraphicsPropertyChanged( object sender, PropertyChangedEventArgs e )
		{
			// Only opacity changes affect pen colours here; zoom is applied when line caps are
			// built, not on a zoom change event.
			if ( e.PropertyName == "Opacity" )
			{
				NeedUpdateGdiObjects = true;
			}
		}

		/// <summary>
		/// Responds to layer filter property changes by updating Gdi+ objects.
		/// </summary>
		/// 
		/// <param name="sender">
		/// The object from which the event originated.
		/// </param>
		/// 
		/// <param name="e">
		/// Event arguments.
		/// </param>
		protected virtual void OnLayerFilterPropertyChanged( object sender, PropertyChangedEventArgs e )
		{
			// Only the foreground override colour changes pen output, so other filter properties
			// are ignored.
			if ( e.PropertyName == "ForegroundColor" )
			{
				NeedUpdateGdiObjects = true;
			}
		}

		/// <summary>
		/// Responds to outline properties value changed events by updating the property object.
		/// </summary>
		/// 
		/// <param name="sender">
		/// Where the event originated.
		/// </param>
		/// 
		/// <param name="e">
		/// Event arguments.
		/// </param>
		protected virtual void OnOutlinePropertiesValueChanged( object sender, StylePropertyValueChangedEventArgs e )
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
		protected virtual void UnhookOutlinePropertiesEvents( )
		{
			if( outlineProperties != null )
			{
				outlineProperties.ValueChanged -= new StylePropertyValueChangedEventHandler( this.OnOutlinePropertiesValueChanged );
			}
		}

		/// <summary>
		/// Creates and initializes Gdi+ objects.
		/// </summary>
		protected virtual void UpdateGdiObjects( )
		{
			if( !Disposed )
			{
				// Cleared first so the pen getters read inside this method do not trigger a nested
				// rebuild.
				this.NeedUpdateGdiObjects = false;

				// Old pens are disposed before rebuilding; callers must not keep a pen across a
				// change, as it may already be disposed.
				if ( this.pen != null )
				{
					this.pen.Dispose( );
					this.pen = null;
				}

				if ( this.shadowPen != null )
				{
					this.shadowPen.Dispose( );
					this.shadowPen = null;
				}

				if ( this.emergencyPen != null )
				{
					this.emergencyPen.Dispose( );
					this.emergencyPen = null;
				}

				OutlineProperties op = this.Properties;
				LayerFilter lf = this.Filter;

				if ( op != null )
				{
					Color fColor = op.Color;

					if ( lf != null )
					{
						// A non-empty filter colour replaces the style colour for the main pen,
						// and further down it also suppresses the shadow pen.
						if ( lf.ForegroundColor != Color.Empty )
						{
							fColor = lf.ForegroundColor;
						}
					}

					LineWeight lWeight = op.Weight;
					MeasurementUnitType measureUnit = this.GdiGraphics.UnitType;

					float unitLineWeight = 0.0f;

					// With no weight set, the pen defaults to one device pixel expressed in the
					// current measurement unit.
					if ( lWeight.IsEmpty )
					{
						unitLineWeight = ( float )( UnitPixel.FromPixel(
							1.0, this.graphics.DpiX, measureUnit ) as UnitPixel ).Value;
					}
					else
					{
						unitLineWeight = ( float )MeasurementUnit.ConvertValue(
							lWeight.Weight, measureUnit );
					}

					// Opacity scales only alpha. Example: alpha 255 at opacity 0.5 gives
					// (int)127.5 = 127.
					if ( this.graphics.Opacity != 1.0f )
					{
						fColor = Color.FromArgb( ( int )( fColor.A * graphics.Opacity ), fColor );
					}

					this.pen = new Pen( fColor,
						this.graphics.MeasurementUnitToGraphicsUnit( unitLineWeight ) );

					if ( op.StartCap.Style != LineCapStyle.Flat )
					{
						this.pen.CustomStartCap = op.StartCap.GetCustomLineCap(
							new ZoomLevel( this.graphics.ZoomLevel ),
							new MeasurementUnit( unitLineWeight, measureUnit ) );
					}

					if ( op.EndCap.Style != LineCapStyle.Flat )
					{
						this.pen.CustomEndCap = op.EndCap.GetCustomLineCap(
							new ZoomLevel( this.graphics.ZoomLevel ),
							new MeasurementUnit( unitLineWeight, measureUnit ) );
					}

					this.pen.LineJoin = op.JoinStyle;

					// Cloned before dash and compound settings, so the emergency pen keeps the
					// colour, width, caps and join but draws a plain solid line.
					this.emergencyPen = ( Pen )this.pen.Clone( );

					if ( op.DashStyle != LineDashStyle.Solid )
					{
						float[] gridDash = GetDashPattern( op.DashStyle );

						// The shared cached array is assigned straight to the pen.
						pen.DashPattern = gridDash;
					}

					if ( op.CompoundStyle != LineCompoundStyle.Single )
					{
						pen.CompoundArray = GetCompoundArray( op.CompoundStyle );
					}

					if ( lf == null || lf.ForegroundColor == Color.Empty )
					{
						if ( op.ShadowColor != Color.Empty && this.pen != null )
						{
							// The shadow copies the finished main pen, including dashes and
							// compound bands, and changes only its colour.
							this.shadowPen = ( Pen )this.pen.Clone( );
							this.shadowPen.Color = op.ShadowColor;

							if ( this.graphics.Opacity != 1.0f )
							{
								// The shadow colour replaces the already faded pen colour, so
								// opacity is applied to it separately.
								this.shadowPen.Color = Color.FromArgb( ( int )( this.shadowPen.Color.A * graphics.Opacity ), this.shadowPen.Color );
							}
						}
					}

					// With EnableAntialiasing set, the second assignment raises the mode to
					// HighQuality; otherwise smoothing stays off.
					this.GdiGraphics.Graphics.SmoothingMode = ( op.EnableAntialiasing ) ?
						SmoothingMode.AntiAlias : SmoothingMode.None;
					if ( op.EnableAntialiasing )
						this.GdiGraphics.Graphics.SmoothingMode = SmoothingMode.HighQuality;
				}
			}
		}
	}
}
