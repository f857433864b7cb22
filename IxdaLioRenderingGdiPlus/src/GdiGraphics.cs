/*
 * Lets callers draw through the IRenderGraphics interface onto a System.Drawing Graphics, in
 * coordinates given in a MeasurementUnitType. Each draw or fill call follows the same path. It
 * first records its extent in DrawnArea. It then converts its coordinates to the Graphics page
 * unit, sometimes snapping them to device pixels. Next it takes its pen, brush or font from the
 * outline, fill and text property holders, using their shadow variants while RenderShadow is set,
 * and hands the work to GDI+. The world transform is rebuilt by UpdateTransformMatrix from
 * Transform, Origin, ShadowOffset and, on libgdiplus, the page scale; RestoreState holds that
 * rebuild back until the saved state has been applied. OutOfMemoryException and OverflowException
 * thrown while drawing are caught and ignored, so rendering carries on with the next call.
 */
namespace IxdaLio.Rendering.GdiPlus
{
    #region Using Directives

    using IxdaLio;
    using IxdaLio.CycadDOM;
    using IxdaLio.CycadDOM.Geometry2D;
    using IxdaLio.CycadDOM.Measurement;

    using System;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.Drawing.Text;

    using SizeF = System.Drawing.SizeF;
    using RectangleF = System.Drawing.RectangleF;
    using PointF = System.Drawing.PointF;
    using Brush = System.Drawing.Brush;
    using Pen = System.Drawing.Pen;
    using Font = System.Drawing.Font;
    using StringAlignment = System.Drawing.StringAlignment;
    using StringFormat = System.Drawing.StringFormat;
    using Graphics = System.Drawing.Graphics;
    using GraphicsUnit = System.Drawing.GraphicsUnit;
    using Image = System.Drawing.Image;
    using ArgumentNullException = System.ArgumentNullException;
    using ArgumentException = System.ArgumentException;
    using LineCap = System.Drawing.Drawing2D.LineCap;
    #endregion

    #region GdiGraphics Class

    /// <summary>
    /// Keeps one Graphics together with the drawing state layered on it: the unit conversion chosen
    /// by UnitType, a user transform combined with origin and shadow offset, zoom through
    /// PageScale, a clip from RenderArea, and the pen, brush and font holders. Most drawing methods
    /// convert coordinates with the MeasurementUnitToGraphicsUnit overloads, which in turn rely on
    /// the page unit set by UpdateGraphicsUnit. They also rely on the world transform that
    /// UpdateTransformMatrix installs on the Graphics.
    /// </summary>
    [SuppressMessage( "Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Reviewed. Suppression is OK here." )]
    public class GdiGraphics : IRenderGraphics, IDisposable
    {
        /// <summary>
        /// Set only while RestoreState runs; during that time UpdateTransformMatrix just sets
        /// needUpdateTransformMatrix, so a restore that sets several transform-related properties
        /// rebuilds the Graphics transform once at the end.
        /// </summary>
        private bool delayUpdateTransformMatrix;
        /// <summary>
        /// Set by Dispose; once true, UpdateTransformMatrix returns without touching the Graphics.
        /// </summary>
        private bool disposed;
        /// <summary>
        /// Union of the extents added by Track; RectangleF.Empty stands for "nothing tracked yet",
        /// and the next extent then replaces it instead of being united with it.
        /// </summary>
        private RectangleF drawnArea;
        /// <summary>
        /// Passed to closed curves and to the GraphicsPath built for them on libgdiplus; its
        /// default value is the enum's zero member until FillMode is set.
        /// </summary>
        private FillMode fillMode;
        private LayerFilter filter;
        /// <summary>
        /// The three holders are created by the public constructor with a reference back to this
        /// instance and disposed and cleared by Dispose; the pen, brush, font and string format
        /// getters all read from them.
        /// </summary>
        private GdiFillProperties gdiFillProperties;
        private GdiOutlineProperties gdiOutlineProperties;
        private GdiTextProperties gdiTextProperties;
        /// <summary>
        /// The Graphics being drawn on; Dispose clears this reference without disposing the
        /// Graphics itself.
        /// </summary>
        private Graphics graphics;
        /// <summary>
        /// Recomputed by UpdateTransformMatrix: true when either off-diagonal element of the
        /// installed transform is non-zero. The line and polygon methods skip pixel snapping while
        /// it is true, because snapping to pixels only keeps axis-aligned edges straight.
        /// </summary>
        private bool hasRotation;
        /// <summary>
        /// Inverse of the last matrix UpdateTransformMatrix set on the Graphics; FitToPixel uses it
        /// to map a snapped device-side point back into world coordinates. It stays null until
        /// UpdateTransformMatrix first runs.
        /// </summary>
        private Matrix invertedGraphicsTransform;
        /// <summary>
        /// The caller's transform, held as a private copy that this class disposes; null means
        /// identity. Track applies only this matrix, not the origin, shadow or unit conversion.
        /// </summary>
        private Matrix matrix;
        /// <summary>
        /// Set by UpdateGraphicsUnit; false when UnitType is Millimeter, PostScriptPoint or Twips.
        /// In that case every MeasurementUnitToGraphicsUnit and GraphicsUnitToMeasurementUnit
        /// overload returns its input unchanged, apart from pixel fitting.
        /// </summary>
        private bool needMeasurementUnitToGraphicsUnitConversion;
        /// <summary>
        /// Set when a transform rebuild was requested while delayUpdateTransformMatrix was true;
        /// RestoreState checks it after the restore.
        /// </summary>
        private bool needUpdateTransformMatrix;
        /// <summary>
        /// Alpha multiplier for images, with 1 meaning opaque. The image methods multiply a
        /// per-call opacity by it, and a product of 0 draws nothing.
        /// </summary>
        private float opacity;
        /// <summary>
        /// Subtracted from every coordinate through the transform built by UpdateTransformMatrix;
        /// it is expressed in the measurement unit.
        /// </summary>
        private PointF origin;
        /// <summary>
        /// Last value given to RenderArea, in the measurement unit; IsVisible tests against it,
        /// while the Graphics clip holds the converted, enlarged copy.
        /// </summary>
        private RectangleF renderArea;
        private bool renderShadow;
        /// <summary>
        /// Translation added by UpdateTransformMatrix only while RenderShadow is true; it is in the
        /// measurement unit, like Origin.
        /// </summary>
        private SizeF shadowOffset;
        private MeasurementUnitType unitType;
        /// <summary>
        /// Zoom in percent, kept in step with Graphics.PageScale: the constructor derives it from
        /// PageScale, and the ZoomLevel setter scales PageScale by the ratio of the new to the old
        /// value.
        /// </summary>
        private double zoomLevel;

        // libgdiplus (the GDI+ of Mono) keeps Graphics.PageScale but does not apply it when
        // drawing, so there the page scale is folded into Graphics.Transform instead (see
        // UpdateTransformMatrix). It also lays text out in device units with fonts sized for the
        // screen (see BeginPixelText), draws cardinal curves without the page unit (they go
        // through a path there) and images onto points without the transform (they are drawn in
        // device space there).
        private static readonly bool libgdiplus = ( Type.GetType( "Mono.Runtime" ) != null );
        // libgdiplus prints on a PostScript surface, in points whatever resolution it reports;
        // it is the only surface without visible bounds.
        private readonly bool printerSurface;

        #region Events

        [Description( "The PropertyChanged event, raised when any GdiGraphics property value is changed." )]
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Constructors

        /// <summary>
        /// Leaves graphics and the three property holders null, so only the defaults are set here;
        /// any member that reaches the Graphics or a holder would fail on an instance built this
        /// way.
        /// </summary>
        private GdiGraphics()
            : base()
        {
            this.origin = PointF.Empty;
            this.renderArea = RectangleF.Empty;
            this.shadowOffset = SizeF.Empty;
            this.opacity = 1;
            this.gdiTextProperties = null;
            this.gdiOutlineProperties = null;
            this.gdiFillProperties = null;
            this.zoomLevel = 100;
        }

        /// <summary>
        /// The order of steps here matters. The Graphics must be stored before UpdateGraphicsUnit
        /// changes its PageUnit. A null Graphics is rejected before any field that depends on it is
        /// set.
        /// </summary>
        public GdiGraphics( Graphics graphics, MeasurementUnitType unitType )
            : base()
        {
            this.origin = PointF.Empty;
            this.renderArea = RectangleF.Empty;
            this.shadowOffset = SizeF.Empty;
            this.opacity = 1;

            if ( graphics == null ) {
                throw new ArgumentNullException( "graphics" );
            }

            this.graphics = graphics;
            this.unitType = unitType;
            // Evaluated once: a libgdiplus Graphics whose visible clip is empty is treated as the
            // PostScript printer surface for the whole lifetime of this instance.
            this.printerSurface = libgdiplus && graphics.IsVisibleClipEmpty;
            // Overwrites the PageUnit of the Graphics the caller passed in, so that Graphics is
            // changed from this point on.
            this.UpdateGraphicsUnit();
            this.gdiTextProperties = new GdiTextProperties( this );
            this.gdiOutlineProperties = new GdiOutlineProperties( this );
            this.gdiFillProperties = new GdiFillProperties( this );
            // ZoomLevel starts from the Graphics' current page scale, e.g. PageScale 1.5 gives
            // 150, so later ZoomLevel changes scale PageScale relative to that starting value.
            this.zoomLevel = this.graphics.PageScale * 100f;
        }

        #endregion

        #region Properties

        public bool Disposed
        {
            get {
                return this.disposed;
            }
        }

        /// <summary>
        /// Read live from the Graphics on each call; FitToPixel and DrawUnscaledImage use it to
        /// convert between pixels and the measurement unit.
        /// </summary>
        public virtual float DpiX
        {
            get {
                return this.Graphics.DpiX;
            }
        }

        public virtual float DpiY
        {
            get {
                return this.Graphics.DpiY;
            }
        }

        /// <summary>
        /// Every drawing call adds its extent (page coordinates, after the transform) to this area.
        /// </summary>
        public virtual RectangleF DrawnArea
        {
            get {
                return this.drawnArea;
            }
            set {
                this.drawnArea = value;
            }
        }

        /// <summary>
        /// While RenderShadow is set this returns the holder's shadow brush instead of the normal
        /// brush; the fill methods read it only after setting FillBounds.
        /// </summary>
        public virtual Brush FillBrush
        {
            get {
                if ( this.RenderShadow ) {
                    return this.gdiFillProperties.ShadowBrush;
                }
                else {
                    return this.gdiFillProperties.Brush;
                }
            }
        }

        /// <summary>
        /// Raises PropertyChanged only when the value actually differs; setting the same mode again
        /// is silent.
        /// </summary>
        public virtual FillMode FillMode
        {
            get {
                return this.fillMode;
            }
            set {
                if ( this.fillMode != value ) {
                    this.fillMode = value;
                    this.RaisePropertyChangedEvent( "FillMode" );
                }
            }
        }

        /// <summary>
        /// Hands the value straight to the fill holder; unlike the properties backed by fields
        /// here, it raises no PropertyChanged event.
        /// </summary>
        public virtual FillProperties FillProperties
        {
            get {
                return this.gdiFillProperties.Properties;
            }
            set {
                this.gdiFillProperties.Properties = value;
            }
        }

        /// <summary>
        /// Compared by reference, not by value. A different filter object is pushed into all three
        /// property holders before the event is raised.
        /// </summary>
        public virtual LayerFilter Filter
        {
            get {
                return this.filter;
            }
            set {
                if ( !ReferenceEquals( this.filter, value ) ) {
                    this.filter = value;
                    this.gdiTextProperties.Filter = value;
                    this.gdiOutlineProperties.Filter = value;
                    this.gdiFillProperties.Filter = value;
                    this.RaisePropertyChangedEvent( "Filter" );
                }
            }
        }

        protected GdiFillProperties GdiFillProperties
        {
            get {
                return this.gdiFillProperties;
            }
        }

        protected GdiOutlineProperties GdiOutlineProperties
        {
            get {
                return this.gdiOutlineProperties;
            }
        }

        protected GdiTextProperties GdiTextProperties
        {
            get {
                return this.gdiTextProperties;
            }
        }

        public virtual Graphics Graphics
        {
            get {
                return this.graphics;
            }
        }

        /// <summary>
        /// False after Dispose because the holder is then null; otherwise it needs both a Gradient
        /// fill type and a gradient type other than None.
        /// </summary>
        protected bool IsGradientFill
        {
            get {
                return ( ( this.gdiFillProperties != null ) && ( this.gdiFillProperties.Properties.Type == FillType.Gradient ) && ( this.gdiFillProperties.Properties.GradientType != GradientType.None ) );
            }
        }

        /// <summary>
        /// True only for an Image fill type that actually has an image; the fill methods then set
        /// FillBounds before they read the brush.
        /// </summary>
        protected bool IsImageFill
        {
            get {
                return ( ( this.gdiFillProperties != null ) && ( this.gdiFillProperties.Properties.Type == FillType.Image ) && ( this.gdiFillProperties.Properties.Image != null ) );
            }
        }

        /// <summary>
        /// Not range-checked here; the image methods treat the product of this value and the
        /// per-call opacity as the ColorMatrix alpha factor.
        /// </summary>
        public virtual float Opacity
        {
            get {
                return this.opacity;
            }
            set {
                if ( this.opacity != value ) {
                    this.opacity = value;
                    this.RaisePropertyChangedEvent( "Opacity" );
                }
            }
        }

        /// <summary>
        /// Origin feeds into the world transform, so any change rebuilds it immediately (or marks
        /// it for rebuilding during RestoreState).
        /// </summary>
        public virtual PointF Origin
        {
            get {
                return this.origin;
            }
            set {
                if ( this.origin != value ) {
                    this.origin = value;
                    this.UpdateTransformMatrix();
                    this.RaisePropertyChangedEvent( "Origin" );
                }
            }
        }

        /// <summary>
        /// Returns the shadow pen while RenderShadow is set. Drawing methods may still swap it for
        /// the holder's EmergencyPen, or, on libgdiplus, for a widened clone.
        /// </summary>
        public virtual Pen OutlinePen
        {
            get {
                if ( this.RenderShadow ) {
                    return this.gdiOutlineProperties.ShadowPen;
                }
                else {
                    return this.gdiOutlineProperties.Pen;
                }
            }
        }

        public virtual OutlineProperties OutlineProperties
        {
            get {
                return this.gdiOutlineProperties.Properties;
            }
            set {
                this.gdiOutlineProperties.Properties = value;
            }
        }

        /// <summary>
        /// The clip is built in graphics units from the converted rectangle grown by one unit on
        /// each side; for example, 10,10,100,50 in millimetres becomes the clip 9,9,102,52. GDI+
        /// maps a clip rectangle through the transform current at the SetClip call, so set
        /// Transform and Origin before RenderArea when the clip must follow them.
        /// </summary>
        public virtual RectangleF RenderArea
        {
            get {
                return this.renderArea;
            }
            set {
                if ( this.renderArea != value ) {
                    Graphics graphics = this.Graphics;
                    this.renderArea = value;

                    RectangleF rect = value;
                    // Converted without pixel fitting, so the clip edges stay where the units put
                    // them rather than snapping to device pixels.
                    rect = this.MeasurementUnitToGraphicsUnit( rect, false );
                    rect.Inflate( 1, 1 );

                    // Any previous clip on the Graphics, including one set by the caller, is
                    // replaced by the new area. (ResetClip followed by IntersectClip does the same
                    // in GDI+, but libgdiplus then loses the transform from the clip as soon as the
                    // transform is set again.)
                    graphics.SetClip( rect );

                    this.RaisePropertyChangedEvent( "RenderArea" );
                }
            }
        }

        /// <summary>
        /// The shadow offset is part of the world transform, so turning the shadow on or off has to
        /// rebuild that transform as well as switch which pens and brushes are returned.
        /// </summary>
        public virtual bool RenderShadow
        {
            get {
                return this.renderShadow;
            }
            set {
                if ( this.renderShadow != value ) {
                    this.renderShadow = value;
                    this.UpdateTransformMatrix();
                    this.RaisePropertyChangedEvent( "RenderShadow" );
                }
            }
        }

        /// <summary>
        /// Rebuilds the transform even while RenderShadow is false; the offset only takes effect in
        /// UpdateTransformMatrix when RenderShadow is true.
        /// </summary>
        public virtual SizeF ShadowOffset
        {
            get {
                return this.shadowOffset;
            }
            set {
                if ( this.shadowOffset != value ) {
                    this.shadowOffset = value;
                    this.UpdateTransformMatrix();
                    this.RaisePropertyChangedEvent( "ShadowOffset" );
                }
            }
        }

        public virtual Brush TextBackgroundBrush
        {
            get {
                if ( this.RenderShadow ) {
                    return this.gdiTextProperties.ShadowBackgroundBrush;
                }
                else {
                    return this.gdiTextProperties.BackgroundBrush;
                }
            }
        }

        /// <summary>
        /// Has no shadow variant: the same font is used for normal and shadow text, and only the
        /// brushes change.
        /// </summary>
        public virtual Font TextFont
        {
            get {
                return this.gdiTextProperties.Font;
            }
        }

        public virtual Brush TextForegroundBrush
        {
            get {
                if ( this.RenderShadow ) {
                    return this.gdiTextProperties.ShadowForegroundBrush;
                }
                else {
                    return this.gdiTextProperties.ForegroundBrush;
                }
            }
        }

        public virtual TextProperties TextProperties
        {
            get {
                return this.gdiTextProperties.Properties;
            }
            set {
                this.gdiTextProperties.Properties = value;
            }
        }

        public virtual StringFormat TextStringFormat
        {
            get {
                return this.gdiTextProperties.StringFormat;
            }
        }

        /// <summary>
        /// The getter returns a clone, or a new identity matrix when none is set, so callers own
        /// the result and must dispose it. The setter disposes the held matrix and stores a clone
        /// of the value, so the caller keeps ownership of what it passes in. Because the getter
        /// never hands out the held instance, the reference check only skips the case where both
        /// are null.
        /// </summary>
        public virtual Matrix Transform
        {
            get {
                if ( this.matrix != null ) {
                    return this.matrix.Clone();
                }
                else {
                    return new Matrix();
                }
            }
            set {
                if ( !ReferenceEquals( this.matrix, value ) ) {
                    if ( this.matrix != null ) {
                        this.matrix.Dispose();
                    }

                    this.matrix = ( value == null ) ? value : value.Clone();
                    this.UpdateTransformMatrix();
                    this.RaisePropertyChangedEvent( "Transform" );
                }
            }
        }

        /// <summary>
        /// Changing the unit resets the page unit and the conversion flag first; the transform is
        /// rebuilt after that because its translation is converted from the measurement unit.
        /// </summary>
        public MeasurementUnitType UnitType
        {
            get {
                return this.unitType;
            }
            set {
                if ( this.unitType != value ) {
                    this.unitType = value;
                    this.UpdateGraphicsUnit();
                    this.UpdateTransformMatrix();
                    this.RaisePropertyChangedEvent( "UnitType" );
                }
            }
        }

        /// <summary>
        /// A value equal to the current one returns before validation, so it never throws.
        /// Otherwise values of 0 or less throw. PageScale is multiplied by new/old: going from 100
        /// to 200 with PageScale 1 gives PageScale 2, and then going to 50 gives 0.5.
        /// </summary>
        public virtual double ZoomLevel
        {
            get {
                return this.zoomLevel;
            }
            set {
                if ( this.zoomLevel != value ) {
                    if ( value <= 0 ) {
                        throw new ArgumentOutOfRangeException( "value", "Must be more than 0" );
                    }

                    double oldValue = this.zoomLevel;
                    this.zoomLevel = value;

                    this.Graphics.PageScale *= (float)( this.zoomLevel / oldValue );
                    // Only libgdiplus needs the rebuild, because there UpdateTransformMatrix folds
                    // PageScale into the world transform.
                    if ( libgdiplus ) {
                        this.UpdateTransformMatrix();
                    }

                    this.RaisePropertyChangedEvent( "ZoomLevel" );
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Builds an independent GdiGraphics on a new Graphics for the image and copies the style
        /// and transform state across. RenderArea is copied last so its clip is computed under the
        /// final transform. ZoomLevel is set relative to the new Graphics' own PageScale, so from
        /// 100 to a source zoom of 150 it multiplies PageScale by 1.5. RenderShadow and Opacity are
        /// not copied.
        /// </summary>
        IRenderGraphics IRenderGraphics.CloneFromImage( Image image )
        {
            GdiGraphics renderGraphics = new GdiGraphics( Graphics.FromImage( image ), this.UnitType );
            renderGraphics.FillProperties = this.FillProperties;
            renderGraphics.OutlineProperties = this.OutlineProperties;
            renderGraphics.TextProperties = this.TextProperties;

            renderGraphics.Filter = this.filter;
            // Passing the private matrix is allowed because the Transform setter stores its own
            // clone.
            renderGraphics.Transform = this.matrix;
            renderGraphics.FillMode = this.fillMode;
            renderGraphics.ShadowOffset = this.shadowOffset;
            renderGraphics.Origin = this.origin;
            renderGraphics.ZoomLevel = this.zoomLevel;
            renderGraphics.RenderArea = this.renderArea;

            return renderGraphics;
        }

        /// <summary>
        /// A second call skips the whole body. The holders and both matrices are disposed and
        /// cleared, but the Graphics is only dereferenced, not disposed.
        /// </summary>
        public virtual void Dispose()
        {
            if ( !this.disposed ) {
                if ( this.gdiTextProperties != null ) {
                    this.gdiTextProperties.Dispose();
                    this.gdiTextProperties = null;
                }

                if ( this.gdiFillProperties != null ) {
                    this.gdiFillProperties.Dispose();
                    this.gdiFillProperties = null;
                }

                if ( this.gdiOutlineProperties != null ) {
                    this.gdiOutlineProperties.Dispose();
                    this.gdiOutlineProperties = null;
                }

                if ( this.invertedGraphicsTransform != null ) {
                    this.invertedGraphicsTransform.Dispose();
                    this.invertedGraphicsTransform = null;
                }

                if ( this.matrix != null ) {
                    this.matrix.Dispose();
                    this.matrix = null;
                }

                this.graphics = null;
                this.filter = null;

                DisposableObjects.DisposeObjects( this );
            }

            this.disposed = true;
        }

        /// <summary>
        /// The pattern shared by the outline methods starts here. The extent is tracked before the
        /// pen check, so even a call that draws nothing enlarges DrawnArea. Coordinates are then
        /// converted without pixel fitting. A dashed pen is replaced by the emergency pen once the
        /// shape exceeds 5000 graphics units on either axis.
        /// </summary>
        public virtual void DrawArc( RectangleF rect, float startAngle, float sweepAngle )
        {
            this.Track( rect );
            Pen pen = this.OutlinePen;

            if ( pen != null ) {
                rect = this.MeasurementUnitToGraphicsUnit( rect, false );
                if ( this.UseEmergencyPen( pen, rect ) ) {
                    pen = this.GdiOutlineProperties.EmergencyPen;
                }
                try {
                    this.Graphics.DrawArc( pen, rect, startAngle, sweepAngle );
                }
                catch ( OutOfMemoryException ) {
                }
                catch ( OverflowException ) {
                }
            }
        }

        /// <summary>
        /// The points are copied into a new array before conversion, so the caller's values stay in
        /// measurement units.
        /// </summary>
        public virtual void DrawBezier( PointF pt1, PointF pt2, PointF pt3, PointF pt4 )
        {
            this.Track( new PointF[] { pt1, pt2, pt3, pt4 } );
            Pen pen = this.OutlinePen;

            if ( pen != null ) {
                PointF[] points = new PointF[] { pt1, pt2, pt3, pt4 };
                this.MeasurementUnitToGraphicsUnit( points, false );
                if ( this.UseEmergencyPen( pen, points ) ) {
                    pen = this.GdiOutlineProperties.EmergencyPen;
                }
                try {
                    this.Graphics.DrawBezier( pen, points[0], points[1], points[2], points[3] );
                }
                catch ( OutOfMemoryException ) {
                }
                catch ( OverflowException ) {
                }
            }
        }

        /// <summary>
        /// Unlike DrawBezier, this converts the caller's array in place; after the call it holds
        /// graphics-unit coordinates. Track reads the array before that conversion.
        /// </summary>
        public virtual void DrawBeziers( PointF[] points )
        {
            this.Track( points );
            Pen pen = this.OutlinePen;
            if ( pen != null ) {
                this.MeasurementUnitToGraphicsUnit( points, false );
                if ( this.UseEmergencyPen( pen, points ) ) {
                    pen = this.GdiOutlineProperties.EmergencyPen;
                }
                try {
                    this.Graphics.DrawBeziers( pen, points );
                }
                catch ( OutOfMemoryException ) {
                }
                catch ( OverflowException ) {
                }
            }
        }

        /// <summary>
        /// Converts the caller's array in place. On libgdiplus the curve goes through a path that
        /// carries FillMode, as described in the comment on the libgdiplus field.
        /// </summary>
        public virtual void DrawClosedCurve( PointF[] points, float tension )
        {
            this.Track( points );
            Pen pen = this.OutlinePen;

            if ( pen != null ) {
                this.MeasurementUnitToGraphicsUnit( points, false );
                if ( this.UseEmergencyPen( pen, points ) ) {
                    pen = this.GdiOutlineProperties.EmergencyPen;
                }
                try {
                    if ( libgdiplus ) {
                        using ( GraphicsPath path = new GraphicsPath( this.FillMode ) ) {
                            path.AddClosedCurve( points, tension );
                            this.Graphics.DrawPath( pen, path );
                        }
                    }
                    else {
                        this.Graphics.DrawClosedCurve( pen, points, tension, this.FillMode );
                    }
                }
                catch ( OutOfMemoryException ) {
                }
                catch ( OverflowException ) {
                }
            }
        }

        /// <summary>
        /// Converts the caller's array in place. The libgdiplus branch uses a path for the same
        /// reason DrawClosedCurve does; an open curve needs no fill mode.
        /// </summary>
        public virtual void DrawCurve( PointF[] points, float tension )
        {
            this.Track( points );
            Pen pen = this.OutlinePen;

            if ( pen != null ) {
                this.MeasurementUnitToGraphicsUnit( points, false );
                if ( this.UseEmergencyPen( pen, points ) ) {
                    pen = this.GdiOutlineProperties.EmergencyPen;
                }
                try {
                    if ( libgdiplus ) {
                        using ( GraphicsPath path = new GraphicsPath() ) {
                            path.AddCurve( points, tension );
                            this.Graphics.DrawPath( pen, path );
                        }
                    }
                    else {
                        this.Graphics.DrawCurve( pen, points, tension );
                    }
                }
                catch ( OutOfMemoryException ) {
                }
                catch ( OverflowException ) {
                }
            }
        }

        /// <summary>
        /// A rectangle narrower or shorter than the pen is drawn as a line instead. The line is
        /// horizontal only when Top equals Bottom; otherwise it is vertical through the centre. For
        /// example, 0,0,10,0.2 with a 0.5 pen draws a vertical line at x 5 from 0 to 0.2. Custom
        /// caps are set to Flat while the line is drawn and are put back afterwards.
        /// </summary>
        [SuppressMessage( "Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity" )]
        public virtual void DrawEllipse( RectangleF rect )
        {
            this.Track( rect );
            Pen pen = this.OutlinePen;
            if ( pen != null ) {
                rect = this.MeasurementUnitToGraphicsUnit( rect, false );
                if ( this.UseEmergencyPen( pen, rect ) ) {
                    pen = this.GdiOutlineProperties.EmergencyPen;
                }
                try {
                    if ( ( rect.Width < pen.Width ) || ( rect.Height < pen.Width ) ) {
                        CustomLineCap oldStartCap = null;
                        if ( pen.StartCap == LineCap.Custom ) {
                            oldStartCap = pen.CustomStartCap;
                            pen.StartCap = LineCap.Flat;
                        }
                        CustomLineCap oldEndCap = null;
                        if ( pen.EndCap == LineCap.Custom ) {
                            oldEndCap = pen.CustomEndCap;
                            pen.EndCap = LineCap.Flat;
                        }

                        if ( rect.Top == rect.Bottom ) {
                            this.Graphics.DrawLine( pen, new PointF( rect.Left, ( rect.Top + rect.Bottom ) / 2 ), new PointF( rect.Right, ( rect.Top + rect.Bottom ) / 2 ) );
                        }
                        else {
                            this.Graphics.DrawLine( pen, new PointF( ( rect.Left + rect.Right ) / 2, rect.Top ), new PointF( ( rect.Left + rect.Right ) / 2, rect.Bottom ) );
                        }

                        if ( oldStartCap != null ) {
                            // Assigning CustomStartCap also sets StartCap back to Custom, so this
                            // single assignment restores both.
                            pen.CustomStartCap = oldStartCap;
                        }
                        if ( oldEndCap != null ) {
                            pen.CustomEndCap = oldEndCap;
                        }
                    }
                    else {
                        this.Graphics.DrawEllipse( pen, rect );
                    }
                }
                catch ( OutOfMemoryException ) {
                }
                catch ( OverflowException ) {
                }
            }
        }

        /// <summary>
        /// When Opacity is not 1, the field is set to 1 for the nested call and then restored. The
        /// overload multiplies its argument by Opacity, so without this the opacity would be
        /// applied twice. For example, Opacity 0.5 gives 0.5 × 1 = 0.5, not 0.25.
        /// </summary>
        public virtual void DrawImage( Image image, RectangleF destRect, bool highQualityInterpolation )
        {
            this.Track( destRect );
            if ( this.opacity != 1 ) {
                float opacity = this.opacity;
                this.opacity = 1;
                try {
                    this.DrawImage( image, destRect, highQualityInterpolation, opacity );
                }
                finally {
                    this.opacity = opacity;
                }
            }
            else {
                Graphics graphics = this.Graphics;
                // Saving the state lets Restore at the end undo the smoothing, compositing,
                // pixel-offset and interpolation settings changed below.
                GraphicsState state = graphics.Save();
                graphics.SmoothingMode = SmoothingMode.HighQuality;
                graphics.CompositingQuality = CompositingQuality.HighQuality;
                graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;

                if ( highQualityInterpolation ) {
                    graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                }
                else {
                    graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
                }

                // Upper-left, upper-right and lower-left corners: the parallelogram form that
                // DrawImage takes, which also carries any rotation through the points.
                PointF[] pts = new PointF[] { 
                    new PointF( destRect.Left, destRect.Top ),
                    new PointF( destRect.Right, destRect.Top ),
                    new PointF( destRect.Left, destRect.Bottom ) };

                // Snapped to device pixels through FitToPixel, so the image corners fall on pixel
                // boundaries.
                this.MeasurementUnitToGraphicsUnit( pts, true );

                // Only applies at 100 % zoom when the destination is exactly the image's pixel
                // size in this unit. value is one pixel converted to graphics units, e.g. about
                // 0.2646 mm at 96 DPI.
                if ( ( this.ZoomLevel == 100 )
                    && ( new MeasurementUnit( destRect.Width, this.UnitType ) == UnitPixel.FromPixel( image.Width, this.UnitType ) )
                    && ( new MeasurementUnit( destRect.Height, this.UnitType ) == UnitPixel.FromPixel( image.Height, this.UnitType ) ) )
                {
                    float value = (float)UnitPixel.FromPixel( 1.0, this.UnitType ).Value;
                    value = this.MeasurementUnitToGraphicsUnit( value );

                    Matrix matrix = this.Graphics.Transform;
                    using ( matrix ) {
                        // The three branches test the first elements of the world transform
                        // against patterns close to a quarter turn, a half turn and the opposite
                        // quarter turn. Each needs an element within 0.000001 of the pattern value
                        // but not exactly equal to it. The first branch moves all three corners by
                        // one pixel in +X and +Y, and the other two in +X and −Y.
                        if ( ( matrix.Elements[0] != 0 )
                            && ( Math.Abs( matrix.Elements[0] ) < 0.000001 )
                            && ( matrix.Elements[1] != 1 )
                            && ( Math.Abs( matrix.Elements[1] - 1 ) < 0.000001 )
                            && ( matrix.Elements[2] != -1 )
                            && ( Math.Abs( matrix.Elements[2] + 1 ) < 0.000001 )
                            && ( matrix.Elements[3] != 0 )
                            && ( Math.Abs( matrix.Elements[0] ) < 0.000001 ) )
                        {
                            pts[0] = new PointF( pts[0].X + value, pts[0].Y + value );
                            pts[1] = new PointF( pts[1].X + value, pts[1].Y + value );
                            pts[2] = new PointF( pts[2].X + value, pts[2].Y + value );
                        }
                        else if ( ( matrix.Elements[0] != -1 )
                            && ( Math.Abs( matrix.Elements[0] + 1 ) < 0.000001 )
                            && ( matrix.Elements[1] != 0 )
                            && ( Math.Abs( matrix.Elements[1] ) < 0.000001 )
                            && ( matrix.Elements[2] != 0 )
                            && ( Math.Abs( matrix.Elements[2] ) < 0.000001 )
                            && ( matrix.Elements[3] != -1 )
                            && ( Math.Abs( matrix.Elements[0] + 1 ) < 0.000001 ) )
                        {
                            pts[0] = new PointF( pts[0].X + value, pts[0].Y - value );
                            pts[1] = new PointF( pts[1].X + value, pts[1].Y - value );
                            pts[2] = new PointF( pts[2].X + value, pts[2].Y - value );
                        }
                        else if ( ( matrix.Elements[0] != 0 )
                            && ( Math.Abs( matrix.Elements[0] ) < 0.000001 )
                            && ( matrix.Elements[1] != -1 )
                            && ( Math.Abs( matrix.Elements[1] + 1 ) < 0.000001 )
                            && ( matrix.Elements[2] != 1 )
                            && ( Math.Abs( matrix.Elements[2] - 1 ) < 0.000001 )
                            && ( matrix.Elements[3] != 0 )
                            && ( Math.Abs( matrix.Elements[0] ) < 0.000001 ) )
                        {
                            pts[0] = new PointF( pts[0].X + value, pts[0].Y - value );
                            pts[1] = new PointF( pts[1].X + value, pts[1].Y - value );
                            pts[2] = new PointF( pts[2].X + value, pts[2].Y - value );
                        }
                    }
                }

                GraphicsUnit unit = GraphicsUnit.Pixel;
                // With a bitmap the bounds come back in pixels, so the source rectangle is the
                // whole image in its own pixel coordinates.
                RectangleF graphicsSrcRect = image.GetBounds( ref unit );

                try {
                    if ( libgdiplus ) {
                        // libgdiplus ignores the world transform for an image drawn onto points,
                        // so the corners are taken to device space first.
                        this.DrawImageInDeviceSpace( image, pts, graphicsSrcRect, unit, null );
                    }
                    else {
                        graphics.DrawImage( image, pts, graphicsSrcRect, unit );
                    }
                }
                catch ( OutOfMemoryException ) {
                }
                catch ( OverflowException ) {
                }
                graphics.Restore( state );
            }
        }

        /// <summary>
        /// The per-call opacity is multiplied by Opacity. A product of exactly 1 falls back to the
        /// opaque overload, and a product of 0 draws nothing at all, though Track has already run.
        /// For example, 0.5 × 0.8 draws at alpha factor 0.4.
        /// </summary>
        public virtual void DrawImage( Image image, RectangleF destRect, bool highQualityInterpolation, float opacity )
        {
            this.Track( destRect );
            opacity *= this.Opacity;
            if ( opacity == 1.0f ) {
                this.DrawImage( image, destRect, highQualityInterpolation );
            }
            else if ( opacity != 0 ) {
                Graphics graphics = this.Graphics;
                GraphicsState state = graphics.Save();
                graphics.SmoothingMode = SmoothingMode.HighQuality;
                graphics.CompositingQuality = CompositingQuality.HighQuality;
                graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;

                if ( highQualityInterpolation ) {
                    graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                }
                else {
                    graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
                }

                PointF[] pts = new PointF[] { 
                    new PointF( destRect.Left, destRect.Top ),
                    new PointF( destRect.Right, destRect.Top ),
                    new PointF( destRect.Left, destRect.Bottom ) };

                this.MeasurementUnitToGraphicsUnit( pts, true );

                if ( ( this.ZoomLevel == 100 )
                    && ( new MeasurementUnit( destRect.Width, this.UnitType ) == UnitPixel.FromPixel( image.Width, this.UnitType ) )
                    && ( new MeasurementUnit( destRect.Height, this.UnitType ) == UnitPixel.FromPixel( image.Height, this.UnitType ) ) )
                {
                    float value = (float)UnitPixel.FromPixel( 1.0, this.UnitType ).Value;
                    value = this.MeasurementUnitToGraphicsUnit( value );

                    Matrix matrix = this.Graphics.Transform;
                    using ( matrix ) {
                        if ( ( matrix.Elements[0] != 0 )
                            && ( Math.Abs( matrix.Elements[0] ) < 0.000001 )
                            && ( matrix.Elements[1] != 1 )
                            && ( Math.Abs( matrix.Elements[1] - 1 ) < 0.000001 )
                            && ( matrix.Elements[2] != -1 )
                            && ( Math.Abs( matrix.Elements[2] + 1 ) < 0.000001 )
                            && ( matrix.Elements[3] != 0 )
                            && ( Math.Abs( matrix.Elements[0] ) < 0.000001 ) )
                        {
                            pts[0] = new PointF( pts[0].X + value, pts[0].Y + value );
                            pts[1] = new PointF( pts[1].X + value, pts[1].Y + value );
                            pts[2] = new PointF( pts[2].X + value, pts[2].Y + value );
                        }
                        else if ( ( matrix.Elements[0] != -1 )
                            && ( Math.Abs( matrix.Elements[0] + 1 ) < 0.000001 )
                            && ( matrix.Elements[1] != 0 )
                            && ( Math.Abs( matrix.Elements[1] ) < 0.000001 )
                            && ( matrix.Elements[2] != 0 )
                            && ( Math.Abs( matrix.Elements[2] ) < 0.000001 )
                            && ( matrix.Elements[3] != -1 )
                            && ( Math.Abs( matrix.Elements[0] + 1 ) < 0.000001 ) )
                        {
                            pts[0] = new PointF( pts[0].X + value, pts[0].Y - value );
                            pts[1] = new PointF( pts[1].X + value, pts[1].Y - value );
                            pts[2] = new PointF( pts[2].X + value, pts[2].Y - value );
                        }
                        else if ( ( matrix.Elements[0] != 0 )
                            && ( Math.Abs( matrix.Elements[0] ) < 0.000001 )
                            && ( matrix.Elements[1] != -1 )
                            && ( Math.Abs( matrix.Elements[1] + 1 ) < 0.000001 )
                            && ( matrix.Elements[2] != 1 )
                            && ( Math.Abs( matrix.Elements[2] - 1 ) < 0.000001 )
                            && ( matrix.Elements[3] != 0 )
                            && ( Math.Abs( matrix.Elements[0] ) < 0.000001 ) )
                        {
                            pts[0] = new PointF( pts[0].X + value, pts[0].Y - value );
                            pts[1] = new PointF( pts[1].X + value, pts[1].Y - value );
                            pts[2] = new PointF( pts[2].X + value, pts[2].Y - value );
                        }
                    }
                }

                GraphicsUnit unit = GraphicsUnit.Pixel;
                RectangleF graphicsSrcRect = image.GetBounds( ref unit );

                try {
                    // A new ColorMatrix is the identity; Matrix33 scales only the alpha channel,
                    // so colours are unchanged and transparency is multiplied by opacity.
                    ColorMatrix colorMatrix = new ColorMatrix();
                    colorMatrix.Matrix33 = opacity;

                    using ( ImageAttributes imageAttributes = new System.Drawing.Imaging.ImageAttributes() ) {
                        imageAttributes.SetColorMatrix( colorMatrix );

                        if ( libgdiplus ) {
                            this.DrawImageInDeviceSpace( image, pts, graphicsSrcRect, unit, imageAttributes );
                        }
                        else {
                            graphics.DrawImage( image, pts, graphicsSrcRect, unit, imageAttributes );
                        }
                    }
                }
                catch ( OutOfMemoryException ) {
                }
                catch ( OverflowException ) {
                }

                graphics.Restore( state );
            }
        }

        /// <summary>
        /// When smoothing is on, no rotation is installed, the pen width scaled by zoom is at most
        /// 1 (for example 0.25 at 400 %), and the line is within a tenth of a pixel of horizontal
        /// or vertical, the endpoints are snapped to pixels. In that case a solid pen also has
        /// smoothing switched off so the line lands on one row of pixels; the old mode is restored
        /// at the end.
        /// </summary>
        public virtual void DrawLine( PointF pt1, PointF pt2 )
        {
            this.Track( new PointF[] { pt1, pt2 } );
            Pen pen = this.OutlinePen;

            if ( pen != null ) {
                PointF[] points = new PointF[] { pt1, pt2 };

                bool fitHorLine = false;
                SmoothingMode oldSmoothingMode = this.Graphics.SmoothingMode;
                if ( ( oldSmoothingMode != System.Drawing.Drawing2D.SmoothingMode.Default )
                    && ( !this.hasRotation )
                    && ( (float)( pen.Width * this.ZoomLevel / 100 ) <= 1 ) )
                {
                    // A tenth of a pixel expressed in the measurement unit, because it is compared
                    // with the unconverted endpoints.
                    double unit = UnitPixel.FromPixel( 0.1, this.UnitType ).Value;
                    if ( ( Math.Abs( pt1.X - pt2.X ) < unit ) || ( Math.Abs( pt1.Y - pt2.Y ) < unit ) ) {
                        fitHorLine = true;
                        if ( pen.DashStyle == DashStyle.Solid ) {
                            this.Graphics.SmoothingMode = SmoothingMode.Default;
                        }
                    }
                }

                this.MeasurementUnitToGraphicsUnit( points, fitHorLine );

                if ( this.UseEmergencyPen( pen, points ) ) {
                    pen = this.GdiOutlineProperties.EmergencyPen;
                }
                // May replace the points with device coordinates and the pen with a widened clone,
                // which is why pt1 and pt2 are read back from the array afterwards.
                GraphicsState capState = this.BeginCappedLine( points, ref pen );
                pt1 = points[0];
                pt2 = points[1];
                try {
                    this.Graphics.DrawLine( pen, pt1, pt2 );
                }
                catch ( OutOfMemoryException ) {
                }
                catch ( OverflowException ) {
                }
                // Restores the Graphics and disposes the pen clone when BeginCappedLine made one;
                // with null it does nothing.
                this.EndCappedLine( capState, pen );
                this.Graphics.SmoothingMode = oldSmoothingMode;
            }
        }

        /// <summary>
        /// Fewer than two points throws, but only after Track has added them to DrawnArea. Pixel
        /// fitting needs every segment to be within a tenth of a pixel of horizontal or vertical.
        /// The caller's array is converted in place.
        /// </summary>
        [SuppressMessage( "Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity" )]
        public virtual void DrawLines( PointF[] points )
        {
            this.Track( points );
            if ( points.Length < 2 ) {
                throw new ArgumentException( "Specified array has to have at least two points in it.", "points" );
            }

            Pen pen = this.OutlinePen;
            if ( pen != null ) {
                bool fitHorLine = false;
                SmoothingMode oldSmoothingMode = this.Graphics.SmoothingMode;
                if ( ( oldSmoothingMode != System.Drawing.Drawing2D.SmoothingMode.Default )
                    && ( !this.hasRotation )
                    && ( (float)( pen.Width * this.ZoomLevel / 100 ) <= 1 ) )
                {
                    fitHorLine = true;
                    double unit = UnitPixel.FromPixel( 0.1, this.UnitType ).Value;
                    for ( int i = 0; i < points.Length - 1; i++ ) {
                        if ( ( Math.Abs( points[i].X - points[i + 1].X ) >= unit )
                            && ( Math.Abs( points[i].Y - points[i + 1].Y ) >= unit ) )
                        {
                            fitHorLine = false;
                            break;
                        }
                    }
                    if ( fitHorLine && ( pen.DashStyle == DashStyle.Solid ) ) {
                        this.Graphics.SmoothingMode = SmoothingMode.Default;
                    }
                }

                this.MeasurementUnitToGraphicsUnit( points, fitHorLine );

                if ( this.UseEmergencyPen( pen, points ) ) {
                    pen = this.GdiOutlineProperties.EmergencyPen;
                }
                GraphicsState capState = this.BeginCappedLine( points, ref pen );
                try {
                    // With custom caps and at least three points, an end segment shorter than its
                    // cap is drawn on its own, and the rest is drawn as a polyline with the cap on
                    // each split end set to Flat.
                    if ( ( points.Length < 3 )
                        || ( ( pen.StartCap != LineCap.Custom ) && ( pen.EndCap != LineCap.Custom ) ) )
                    {
                        this.Graphics.DrawLines( pen, points );
                    }
                    else {
                        int start = 0;
                        int end = points.Length - 1;
                        if ( pen.StartCap == LineCap.Custom ) {
                            float distanceSqr = ( ( points[0].X - points[1].X ) * ( points[0].X - points[1].X ) ) + ( ( points[0].Y - points[1].Y ) * ( points[0].Y - points[1].Y ) );
                            SizeF arrowSize = this.GdiOutlineProperties.Properties.StartCap.CalculateRelativeSize();
                            // The test is (largest cap dimension × pen width, with widths under 1
                            // counted as 1)² ≥ segment length², and the squared length must be at
                            // least 1. For example, a cap of 3×4 with pen width 2 gives 64, so a
                            // first segment of length 5 (25) is split off and start becomes 1.
                            if ( ( Math.Max( arrowSize.Width, arrowSize.Height ) * Math.Max( arrowSize.Width, arrowSize.Height ) * ( ( pen.Width < 1 ) ? 1 : pen.Width ) * ( ( pen.Width < 1 ) ? 1 : pen.Width ) >= distanceSqr ) && ( distanceSqr >= 1 ) ) {
                                CustomLineCap oldEndCap = null;
                                if ( pen.EndCap == LineCap.Custom ) {
                                    oldEndCap = pen.CustomEndCap;
                                    pen.EndCap = LineCap.Flat;
                                }
                                this.Graphics.DrawLine( pen, points[0], points[1] );
                                if ( oldEndCap != null ) {
                                    pen.CustomEndCap = oldEndCap;
                                }

                                start = 1;
                            }
                        }
                        if ( pen.EndCap == LineCap.Custom ) {
                            float distanceSqr = ( ( points[points.Length - 2].X - points[points.Length - 1].X ) * ( points[points.Length - 2].X - points[points.Length - 1].X ) ) + ( ( points[points.Length - 2].Y - points[points.Length - 1].Y ) * ( points[points.Length - 2].Y - points[points.Length - 1].Y ) );
                            SizeF arrowSize = this.GdiOutlineProperties.Properties.EndCap.CalculateRelativeSize();
                            if ( ( Math.Max( arrowSize.Width, arrowSize.Height ) * Math.Max( arrowSize.Width, arrowSize.Height ) * ( ( pen.Width < 1 ) ? 1 : pen.Width ) * ( ( pen.Width < 1 ) ? 1 : pen.Width ) >= distanceSqr ) && ( distanceSqr >= 1 ) ) {
                                CustomLineCap oldStartCap = null;
                                if ( pen.StartCap == LineCap.Custom ) {
                                    oldStartCap = pen.CustomStartCap;
                                    pen.StartCap = LineCap.Flat;
                                }
                                this.Graphics.DrawLine( pen, points[points.Length - 2], points[points.Length - 1] );
                                if ( oldStartCap != null ) {
                                    pen.CustomStartCap = oldStartCap;
                                }

                                end = points.Length - 2;
                            }
                        }

                        // No end was split, so the original points are drawn as one polyline with
                        // both caps.
                        if ( ( start == 0 ) && ( end == points.Length - 1 ) ) {
                            this.Graphics.DrawLines( pen, points );
                        }
                        else if ( start < end ) {
                            PointF[] normalPoints = new PointF[end - start + 1];
                            Array.Copy( points, start, normalPoints, 0, normalPoints.Length );

                            CustomLineCap oldStartCap = null;
                            if ( ( start != 0 ) && ( pen.StartCap == LineCap.Custom ) ) {
                                oldStartCap = pen.CustomStartCap;
                                pen.StartCap = LineCap.Flat;
                            }
                            CustomLineCap oldEndCap = null;
                            if ( ( end != points.Length - 1 ) && ( pen.EndCap == LineCap.Custom ) ) {
                                oldEndCap = pen.CustomEndCap;
                                pen.EndCap = LineCap.Flat;
                            }

                            this.Graphics.DrawLines( pen, normalPoints );

                            if ( oldStartCap != null ) {
                                pen.CustomStartCap = oldStartCap;
                            }
                            if ( oldEndCap != null ) {
                                pen.CustomEndCap = oldEndCap;
                            }
                        }
                    }
                }
                catch ( OutOfMemoryException ) {
                }
                catch ( OverflowException ) {
                }
                finally {
                    // In a finally block so the capped-line state and the smoothing mode are
                    // restored even after a caught drawing exception.
                    this.EndCappedLine( capState, pen );
                    this.Graphics.SmoothingMode = oldSmoothingMode;
                }
            }
        }

        /// <summary>
        /// Track uses the path bounds in measurement units. The conversion returns a scaled clone
        /// when units differ, so the caller's path is never transformed, and only that clone is
        /// disposed here.
        /// </summary>
        public virtual void DrawPath( GraphicsPath path )
        {
            this.Track( path.GetBounds() );
            Pen pen = this.OutlinePen;

            if ( pen != null ) {
                GraphicsPath graphicsPath = this.MeasurementUnitToGraphicsUnit( path );
                if ( this.UseEmergencyPen( pen, graphicsPath.GetBounds() ) ) {
                    pen = this.GdiOutlineProperties.EmergencyPen;
                }
                try {
                    this.Graphics.DrawPath( pen, graphicsPath );
                }
                catch ( OutOfMemoryException ) {
                }
                catch ( OverflowException ) {
                }
                finally {
                    if ( !ReferenceEquals( graphicsPath, path ) ) {
                        graphicsPath.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Same degenerate-rectangle handling as DrawEllipse: a pie thinner than the pen becomes a
        /// straight line with flat caps, and the angles are ignored.
        /// </summary>
        [SuppressMessage( "Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity" )]
        public virtual void DrawPie( RectangleF rect, float startAngle, float sweepAngle )
        {
            this.Track( rect );
            Pen pen = this.OutlinePen;

            if ( pen != null ) {
                rect = this.MeasurementUnitToGraphicsUnit( rect, false );
                if ( this.UseEmergencyPen( pen, rect ) ) {
                    pen = this.GdiOutlineProperties.EmergencyPen;
                }
                try {
                    if ( ( rect.Width < pen.Width ) || ( rect.Height < pen.Width ) ) {
                        CustomLineCap oldStartCap = null;
                        if ( pen.StartCap == LineCap.Custom ) {
                            oldStartCap = pen.CustomStartCap;
                            pen.StartCap = LineCap.Flat;
                        }
                        CustomLineCap oldEndCap = null;
                        if ( pen.EndCap == LineCap.Custom ) {
                            oldEndCap = pen.CustomEndCap;
                            pen.EndCap = LineCap.Flat;
                        }

                        if ( rect.Top == rect.Bottom ) {
                            this.Graphics.DrawLine( pen, new PointF( rect.Left, ( rect.Top + rect.Bottom ) / 2 ), new PointF( rect.Right, ( rect.Top + rect.Bottom ) / 2 ) );
                        }
                        else {
                            this.Graphics.DrawLine( pen, new PointF( ( rect.Left + rect.Right ) / 2, rect.Top ), new PointF( ( rect.Left + rect.Right ) / 2, rect.Bottom ) );
                        }

                        if ( oldStartCap != null ) {
                            pen.CustomStartCap = oldStartCap;
                        }
                        if ( oldEndCap != null ) {
                            pen.CustomEndCap = oldEndCap;
                        }
                    }
                    else {
                        this.Graphics.DrawPie( pen, rect, startAngle, sweepAngle );
                    }
                }
                catch ( OutOfMemoryException ) {
                }
                catch ( OverflowException ) {
                }
            }
        }

        /// <summary>
        /// Pixel fitting also checks the closing edge from the last point back to the first, since
        /// DrawPolygon draws that edge as well. The caller's array is converted in place.
        /// </summary>
        [SuppressMessage( "Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity" )]
        public virtual void DrawPolygon( PointF[] points )
        {
            this.Track( points );
            Pen pen = this.OutlinePen;

            if ( pen != null ) {
                bool fitHorLine = false;
                SmoothingMode oldSmoothingMode = this.Graphics.SmoothingMode;
                if ( ( oldSmoothingMode != System.Drawing.Drawing2D.SmoothingMode.Default )
                    && ( !this.hasRotation )
                    && ( (float)( pen.Width * this.ZoomLevel / 100 ) <= 1 ) )
                {
                    fitHorLine = true;
                    double unit = UnitPixel.FromPixel( 0.1, this.UnitType ).Value;
                    for ( int i = 0; i < points.Length - 1; i++ ) {
                        if ( ( Math.Abs( points[i].X - points[i + 1].X ) >= unit )
                            && ( Math.Abs( points[i].Y - points[i + 1].Y ) >= unit ) )
                        {
                            fitHorLine = false;
                            break;
                        }
                    }
                    if ( fitHorLine
                        && ( Math.Abs( points[0].X - points[points.Length - 1].X ) >= unit )
                        && ( Math.Abs( points[0].Y - points[points.Length - 1].Y ) >= unit ) )
                    {
                        fitHorLine = false;
                    }
                    if ( fitHorLine && ( pen.DashStyle == DashStyle.Solid ) ) {
                        this.Graphics.SmoothingMode = SmoothingMode.Default;
                    }
                }

                this.MeasurementUnitToGraphicsUnit( points, fitHorLine );

                if ( this.UseEmergencyPen( pen, points ) ) {
                    pen = this.GdiOutlineProperties.EmergencyPen;
                }
                try {
                    this.Graphics.DrawPolygon( pen, points );
                }
                catch ( OutOfMemoryException ) {
                }
                catch ( OverflowException ) {
                }
                finally {
                    this.Graphics.SmoothingMode = oldSmoothingMode;
                }
            }
        }

        /// <summary>
        /// A rectangle's edges are always axis-aligned, so unlike the line methods no per-edge test
        /// is needed before snapping; the width and zoom conditions alone decide it.
        /// </summary>
        [SuppressMessage( "Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity" )]
        public virtual void DrawRectangle( RectangleF rect )
        {
            this.Track( rect );
            Pen pen = this.OutlinePen;

            if ( pen != null ) {
                bool fitHorLine = false;
                SmoothingMode oldSmoothingMode = this.Graphics.SmoothingMode;
                if ( ( oldSmoothingMode != System.Drawing.Drawing2D.SmoothingMode.Default )
                    && ( !this.hasRotation )
                    && ( (float)( pen.Width * this.ZoomLevel / 100 ) <= 1 ) )
                {
                    fitHorLine = true;
                    if ( pen.DashStyle == DashStyle.Solid ) {
                        this.Graphics.SmoothingMode = SmoothingMode.Default;
                    }
                }

                // With fitting, the position and size are snapped separately through the two
                // FitToPixel overloads.
                rect = this.MeasurementUnitToGraphicsUnit( rect, fitHorLine );

                if ( this.UseEmergencyPen( pen, rect ) ) {
                    pen = this.GdiOutlineProperties.EmergencyPen;
                }
                try {
                    // A rectangle thinner than the pen is drawn as a single line, in the same way
                    // as DrawEllipse.
                    if ( ( rect.Width < pen.Width ) || ( rect.Height < pen.Width ) ) {
                        CustomLineCap oldStartCap = null;
                        if ( pen.StartCap == LineCap.Custom ) {
                            oldStartCap = pen.CustomStartCap;
                            pen.StartCap = LineCap.Flat;
                        }
                        CustomLineCap oldEndCap = null;
                        if ( pen.EndCap == LineCap.Custom ) {
                            oldEndCap = pen.CustomEndCap;
                            pen.EndCap = LineCap.Flat;
                        }

                        if ( rect.Top == rect.Bottom ) {
                            this.Graphics.DrawLine( pen, new PointF( rect.Left, ( rect.Top + rect.Bottom ) / 2 ), new PointF( rect.Right, ( rect.Top + rect.Bottom ) / 2 ) );
                        }
                        else {
                            this.Graphics.DrawLine( pen, new PointF( ( rect.Left + rect.Right ) / 2, rect.Top ), new PointF( ( rect.Left + rect.Right ) / 2, rect.Bottom ) );
                        }

                        if ( oldStartCap != null ) {
                            pen.CustomStartCap = oldStartCap;
                        }
                        if ( oldEndCap != null ) {
                            pen.CustomEndCap = oldEndCap;
                        }
                    }
                    else {
                        this.Graphics.DrawRectangle( pen, rect.Left, rect.Top, rect.Width, rect.Height );
                    }
                }
                catch ( OutOfMemoryException ) {
                }
                catch ( OverflowException ) {
                }
                finally {
                    this.Graphics.SmoothingMode = oldSmoothingMode;
                }

            }
        }

        /// <summary>
        /// Stretches the text so its natural measured size fills layoutRect. When the sizes differ,
        /// a scale about the rectangle's centre is applied before the current transform, and the
        /// text is drawn unaligned and without margins in a rectangle of its natural size centred
        /// in layoutRect. Afterwards the alignments, margins and transform are put back. Empty text
        /// returns after Track.
        /// </summary>
        [SuppressMessage( "Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity" )]
        public virtual void DrawScaledString( string text, RectangleF layoutRect )
        {
            this.Track( layoutRect );
            if ( text.Length == 0 ) {
                return;
            }
            // libgdiplus stretches the glyph positions but not the glyphs, so there the text is
            // filled as a path, stretched as a whole.
            if ( libgdiplus ) {
                this.FillStringPath( text, layoutRect );
                return;
            }

            Matrix currentMatrix = this.Transform;
            Matrix tmp = null;

            SizeF layoutSize = layoutRect.Size;
            // The natural size in the measurement unit, measured without a width limit.
            SizeF size = this.MeasureString( text );
            if ( layoutSize != size ) {
                tmp = new Matrix();

                Rectangle2D rectModel = new Rectangle2D( layoutRect, this.UnitType );

                // The factors come from Scale applied to each layout dimension and the matching
                // measured one; the centre is the fixed point, so the stretched text stays centred
                // on layoutRect.
                TransformScale transform = new TransformScale(
                    (float)new Scale( layoutSize.Width, size.Width ).Value,
                    (float)new Scale( layoutSize.Height, size.Height ).Value, rectModel.Center );
                transform.Apply( tmp, this.UnitType );

                if ( currentMatrix != null ) {
                    // Appending means the stretch applies to the text first and the caller's
                    // transform after it.
                    tmp.Multiply( currentMatrix, MatrixOrder.Append );
                }
                // Setting Transform rebuilds the Graphics transform, so DrawString below draws
                // under the combined matrix.
                this.Transform = tmp;
            }

            StringAlignment oldHorAlign = this.TextProperties.HorizontalAlignment;
            this.TextProperties.HorizontalAlignment = StringAlignment.Near;
            VerticalAlignment oldVerAlign = this.TextProperties.VerticalAlignment;
            this.TextProperties.VerticalAlignment = VerticalAlignment.Top;
            Margins2DExtended oldMargins = this.TextProperties.Margins;
            this.TextProperties.Margins = Margins2DExtended.Empty;

            Rectangle2D layoutRectModel = new Rectangle2D( layoutRect, this.UnitType );
            // This rectangle is the text's natural size centred in layoutRect; the stretch around
            // that same centre makes it cover layoutRect.
            Rectangle2D textRectModel = Rectangle2D.FromCenter( layoutRectModel.Center, new Size2D( size, this.UnitType ) );

            this.DrawString( text, textRectModel.ToRectangleF( this.UnitType ) );

            this.TextProperties.Margins = oldMargins;
            this.TextProperties.VerticalAlignment = oldVerAlign;
            this.TextProperties.HorizontalAlignment = oldHorAlign;
            // Transform stores a clone, so the local copies are disposed right afterwards. The
            // getter never returns null, so even when no transform was set an identity matrix is
            // stored back.
            this.Transform = currentMatrix;
            if ( tmp != null ) {
                tmp.Dispose();
            }
            if ( currentMatrix != null ) {
                currentMatrix.Dispose();
            }
        }

        /// <summary>
        /// For libgdiplus only: fills the outline of the text, stretched onto the rectangle, with
        /// the text brush: its ink from left to right and its lines from top to bottom. The
        /// outline is laid out at 100 units to the em (libgdiplus spaces the glyphs of a small em
        /// size as if they were larger), so the font gives only its face and style.
        /// </summary>
        private void FillStringPath( string text, RectangleF layoutRect )
        {
            Font font = this.TextProperties.Font;
            Brush brush = this.TextForegroundBrush;
            if ( ( font == null ) || ( brush == null ) ) {
                return;
            }
            using ( GraphicsPath path = new GraphicsPath() )
            using ( Matrix matrix = new Matrix() ) {
                // Laid out at em size 100 from the origin, using only the font's family and style.
                path.AddString( text, font.FontFamily, (int)font.Style, 100f, PointF.Empty, StringFormat.GenericDefault );
                RectangleF ink = path.GetBounds();
                // Line spacing converted to the 100-unit em, e.g. a spacing of 2355 over an em
                // height of 2048 gives about 115 per line.
                float lineHeight = 100f * font.FontFamily.GetLineSpacing( font.Style ) / font.FontFamily.GetEmHeight( font.Style );
                // Horizontally the box is the ink extent; vertically it runs from 0 down one line
                // height per '\n'-separated line, so two lines give 230.
                RectangleF box = RectangleF.FromLTRB( ink.Left, 0, ink.Right, lineHeight * text.Split( '\n' ).Length );
                // Text with no ink, such as spaces only, has zero width and returns here, before
                // the division in the scale.
                if ( box.Width <= 0 ) {
                    return;
                }
                // Matrix operations prepend by default, so points go through these three in
                // reverse order. For example, with box X 5 and width 200, and layout X 10 and
                // width 50, x 5 → 0 → 0 → 10 and x 205 → 200 → 50 → 60.
                matrix.Translate( layoutRect.X, layoutRect.Y );
                matrix.Scale( layoutRect.Width / box.Width, layoutRect.Height / box.Height );
                matrix.Translate( -box.X, -box.Y );
                path.Transform( matrix );
                // The path is stretched in measurement units and only then converted, so the
                // layout rectangle needs no separate conversion.
                GraphicsPath graphicsPath = this.MeasurementUnitToGraphicsUnit( path );
                this.Graphics.FillPath( brush, graphicsPath );
                if ( !ReferenceEquals( graphicsPath, path ) ) {
                    graphicsPath.Dispose();
                }
            }
        }

        /// <summary>
        /// A bare catch around the body swallows every exception, and the finally block restores
        /// the pixel-text state even then. Nothing is drawn for empty text, a missing brush or
        /// font, or a font under 0.1 pt.
        /// </summary>
        [SuppressMessage( "Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity" )]
        public virtual void DrawString( string text, RectangleF layoutRect )
        {
            this.Track( layoutRect );
            GraphicsState pixelTextState = null;
            try {
                if ( text.Length == 0 ) {
                    return;
                }

                Brush brush = this.TextForegroundBrush;
                Brush backgroundBrush = this.TextBackgroundBrush;
                Font font = this.TextFont;
                if ( ( brush == null ) || ( font == null ) || ( font.SizeInPoints < 0.1f ) ) {
                    return;
                }

                // Absolute margins are converted to the current unit, and relative ones are
                // percentages of the layout size: 10 % of a width of 200 gives 20.
                Margins2DExtended margins = this.TextProperties.Margins;
                if ( ( margins != null ) && ( !margins.IsEmpty ) ) {
                    float left;
                    if ( margins.Left.IsAbsoluteValue ) {
                        left = (float)MeasurementUnit.ConvertValue( margins.Left.AbsoluteValue, this.unitType );
                    }
                    else {
                        left = (float)margins.Left.RelativeValue.Value * layoutRect.Width / 100.0f;
                    }

                    float top;
                    if ( margins.Top.IsAbsoluteValue ) {
                        top = (float)MeasurementUnit.ConvertValue( margins.Top.AbsoluteValue, this.unitType );
                    }
                    else {
                        top = (float)margins.Top.RelativeValue.Value * layoutRect.Height / 100.0f;
                    }

                    float right;
                    if ( margins.Right.IsAbsoluteValue ) {
                        right = (float)MeasurementUnit.ConvertValue( margins.Right.AbsoluteValue, this.unitType );
                    }
                    else {
                        right = (float)margins.Right.RelativeValue.Value * layoutRect.Width / 100.0f;
                    }

                    float bottom;
                    if ( margins.Bottom.IsAbsoluteValue ) {
                        bottom = (float)MeasurementUnit.ConvertValue( margins.Bottom.AbsoluteValue, this.unitType );
                    }
                    else {
                        bottom = (float)margins.Bottom.RelativeValue.Value * layoutRect.Height / 100.0f;
                    }

                    // When the margins together reach the width or the height, the rectangle
                    // becomes empty and the zero-size check below ends the call.
                    SizeF size = new SizeF( left + right, top + bottom );
                    if ( ( size.Width >= layoutRect.Size.Width )
                        || ( size.Height >= layoutRect.Size.Height ) )
                    {
                        layoutRect = RectangleF.Empty;
                    }
                    else {
                        PointF point = new PointF( left, top );
                        layoutRect.Offset( point );
                        layoutRect.Size -= size;
                    }
                }
                if ( ( layoutRect.Width == 0 ) || ( layoutRect.Height == 0 ) ) {
                    return;
                }

                Graphics graphics = this.Graphics;
                // The margins have already been applied in the measurement unit, so the shrunk
                // rectangle is what gets converted.
                layoutRect = this.MeasurementUnitToGraphicsUnit( layoutRect, false );
                // libgdiplus lays out and draws text in device pixels whatever PageUnit and
                // PageScale say, so there the text is placed in pixel space.
                if ( libgdiplus ) {
                    pixelTextState = this.BeginPixelText( ref layoutRect );
                }

                // Measured inside the layout size, so wrapping follows the StringFormat. The
                // rectangle is then shrunk to the text and moved according to the alignment: with
                // a width of 100, text 40 wide and center alignment, it moves right by 30 and
                // becomes 40 wide.
                SizeF textSize = graphics.MeasureString( text, font, layoutRect.Size, this.TextStringFormat );
                if ( textSize.Width < layoutRect.Width ) {
                    switch ( this.TextStringFormat.Alignment ) {
                        case StringAlignment.Center:
                            layoutRect.Offset( ( layoutRect.Width - textSize.Width ) / 2, 0 );
                            break;
                        case StringAlignment.Far:
                            layoutRect.Offset( layoutRect.Width - textSize.Width, 0 );
                            break;
                    }
                    layoutRect.Width = (float)textSize.Width;
                }
                if ( textSize.Height < layoutRect.Height ) {
                    switch ( this.TextStringFormat.LineAlignment ) {
                        case StringAlignment.Center:
                            layoutRect.Offset( 0, ( layoutRect.Height - textSize.Height ) / 2 );
                            break;
                        case StringAlignment.Far:
                            layoutRect.Offset( 0, layoutRect.Height - textSize.Height );
                            break;
                    }
                    layoutRect.Height = (float)textSize.Height;
                }

                try {
                    // Because the rectangle has already been shrunk to the measured text, the
                    // background covers only the text's box, not the whole layout area.
                    if ( backgroundBrush != null ) {
                        graphics.FillRectangle( backgroundBrush, layoutRect );
                    }

                    if ( ( layoutRect.Width > 0 ) && ( layoutRect.Height > 0 ) ) {
                        graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
                        graphics.DrawString( text, font, brush, layoutRect, this.TextStringFormat );
                    }
                }
                catch ( OutOfMemoryException ) {
                }
                catch ( OverflowException ) {
                }
            }
            catch {
            }
            finally {
                if ( pixelTextState != null ) {
                    this.Graphics.Restore( pixelTextState );
                }
            }
        }

        /// <summary>
        /// For libgdiplus only: switches the Graphics to pixels with a transform that puts pixel
        /// coordinates where the graphics-unit ones would go, and converts the layout rectangle.
        /// The transform keeps the rotation of the current one but not its page scale, because
        /// GDI+ does not scale fonts of physical units by PageScale either (the zoom is in the
        /// zoomed font). The caller restores the returned state.
        /// </summary>
        private GraphicsState BeginPixelText( ref RectangleF layoutRect )
        {
            Graphics graphics = this.Graphics;
            // The first value includes the page scale and uses the screen DPI, while the second is
            // the Graphics' own device resolution without page scale. On a 96 DPI bitmap in
            // millimetres at PageScale 1 both are about 3.78, and the matrix below is then the
            // current transform unchanged.
            SizeF pixels = this.PixelsPerGraphicsUnit( false );
            SizeF device = this.PixelsPerGraphicsUnit( true );
            GraphicsState state = graphics.Save();

            using ( Matrix matrix = new Matrix() )
            using ( System.Drawing.Region clip = graphics.Clip ) {
                bool clipped = !clip.IsInfinite( graphics );
                using ( Matrix current = graphics.Transform ) {
                    // Maps a text pixel back to graphics units, then through the current world
                    // transform, then on to device units.
                    matrix.Scale( 1 / pixels.Width, 1 / pixels.Height );
                    matrix.Multiply( current, MatrixOrder.Append );
                    matrix.Scale( device.Width, device.Height, MatrixOrder.Append );
                    // The clip is carried over into the new coordinates: to device pixels, then
                    // back through the new transform.
                    if ( clipped ) {
                        // Graphics.Clip comes back in world coordinates; multiplying by the
                        // current transform and the device scale gives the clip in device pixels.
                        current.Scale( device.Width, device.Height, MatrixOrder.Append );
                        clip.Transform( current );
                    }
                }
                graphics.PageUnit = this.printerSurface ? GraphicsUnit.Point : GraphicsUnit.Pixel;
                graphics.Transform = matrix;
                if ( clipped ) {
                    // The device-pixel clip is mapped back through the inverse of the new
                    // transform, because SetClip maps it forward through that transform again,
                    // which leaves the same pixels clipped.
                    using ( Matrix inverse = matrix.Clone() ) {
                        inverse.Invert();
                        clip.Transform( inverse );
                    }
                    graphics.SetClip( clip, CombineMode.Replace );
                }
            }

            // The rectangle is taken from graphics units to text pixels, the space that the new
            // transform expects.
            layoutRect = new RectangleF( layoutRect.X * pixels.Width, layoutRect.Y * pixels.Height, layoutRect.Width * pixels.Width, layoutRect.Height * pixels.Height );
            // libgdiplus measures in whole pixels and breaks a line that is a fraction of a pixel
            // wider than its layout, so a rectangle sized by MeasureString gets a pixel of slack
            // on each side.
            layoutRect.Inflate( 1, 1 );
            return state;
        }

        /// <summary>
        /// For libgdiplus only: draws the image onto the parallelogram given in graphics units.
        /// libgdiplus ignores the world transform for an image drawn onto points and converts only
        /// their location by the page unit, so the points are taken to device pixels here and the
        /// image is drawn with no transform, the clip carried over.
        /// </summary>
        private void DrawImageInDeviceSpace( Image image, PointF[] pts, RectangleF srcRect, GraphicsUnit unit, ImageAttributes imageAttributes )
        {
            // BeginDeviceSpace converts pts in place into device units; the scale it returns is
            // not needed for images.
            float scale;
            GraphicsState state = this.BeginDeviceSpace( pts, out scale );
            this.Graphics.DrawImage( image, pts, srcRect, unit, imageAttributes );
            this.Graphics.Restore( state );
        }

        /// <summary>
        /// For libgdiplus only: takes the points from graphics units to device units and switches
        /// the Graphics there (device page unit, no transform, the clip carried over). Gives the
        /// device length of one graphics unit; the caller restores the returned state.
        /// </summary>
        private GraphicsState BeginDeviceSpace( PointF[] pts, out float scale )
        {
            Graphics graphics = this.Graphics;
            SizeF device = this.PixelsPerGraphicsUnit( true );
            GraphicsState state = graphics.Save();
            using ( Matrix toDevice = graphics.Transform )
            using ( System.Drawing.Region clip = graphics.Clip ) {
                bool clipped = !clip.IsInfinite( graphics );
                // Appending the device scale after the world transform gives one matrix from
                // graphics units straight to device pixels or, on the printer surface, to points.
                toDevice.Scale( device.Width, device.Height, MatrixOrder.Append );
                toDevice.TransformPoints( pts );
                float[] m = toDevice.Elements;
                // The square root of the absolute determinant is the uniform length scale and is
                // unaffected by rotation; for millimetres at 96 DPI with no rotation it is about
                // 3.78.
                scale = (float)Math.Sqrt( Math.Abs( m[0] * m[3] - m[1] * m[2] ) );
                if ( clipped ) {
                    clip.Transform( toDevice );
                }
                graphics.PageUnit = this.printerSurface ? GraphicsUnit.Point : GraphicsUnit.Pixel;
                // With an identity transform and a pixel or point page unit, the converted points
                // are used as they are.
                graphics.ResetTransform();
                if ( clipped ) {
                    graphics.SetClip( clip, CombineMode.Replace );
                }
            }
            return state;
        }

        /// <summary>
        /// For libgdiplus only: libgdiplus places a custom line cap (an arrow head) from the
        /// coordinates before the transform and the page unit, so a line with one is drawn in
        /// device space: the points are taken there and the pen becomes a copy widened to match.
        /// Returns null, and leaves points and pen, for any other line.
        /// </summary>
        private GraphicsState BeginCappedLine( PointF[] points, ref Pen pen )
        {
            // Returns null without touching anything on Windows GDI+, or when neither end of the
            // pen has a custom cap.
            if ( !libgdiplus || ( ( pen.StartCap != LineCap.Custom ) && ( pen.EndCap != LineCap.Custom ) ) ) {
                return null;
            }
            float scale;
            GraphicsState state = this.BeginDeviceSpace( points, out scale );
            // The caller's pen is cloned rather than changed; its width is scaled into device
            // units, e.g. 0.5 mm × 3.78 ≈ 1.89 pixels. EndCappedLine disposes the clone.
            pen = (Pen)pen.Clone();
            pen.Width *= scale;
            return state;
        }

        /// <summary>
        /// For libgdiplus only: libgdiplus applies the page unit to the shapes but not to a
        /// gradient brush, so such a brush is scaled by it (device pixels in one graphics unit),
        /// after its own transform (the rotation of a brush at an angle turns about its rectangle).
        /// </summary>
        internal void ScaleGradientBrush( Brush brush )
        {
            if ( libgdiplus ) {
                SizeF scale = this.PixelsPerGraphicsUnit( true );
                // LinearGradientBrush is scaled after its own transform;
                // PathGradientBrush.ScaleTransform without an order argument uses the default
                // Prepend order.
                if ( brush is LinearGradientBrush ) {
                    ( (LinearGradientBrush)brush ).ScaleTransform( scale.Width, scale.Height, MatrixOrder.Append );
                }
                else if ( brush is PathGradientBrush ) {
                    ( (PathGradientBrush)brush ).ScaleTransform( scale.Width, scale.Height );
                }
            }
        }

        /// <summary>
        /// Ends what <see cref="BeginCappedLine"/> began: restores the Graphics and disposes the pen
        /// copy.
        /// </summary>
        private void EndCappedLine( GraphicsState state, Pen pen )
        {
            if ( state != null ) {
                this.Graphics.Restore( state );
                pen.Dispose();
            }
        }

        /// <summary>
        /// Pixels in one graphics unit. Text pixels (page scale included) are screen pixels on
        /// any device, since libgdiplus sizes fonts for the screen. Device pixels (page scale not
        /// included) are those of the Graphics, points on a printer surface.
        /// </summary>
        private SizeF PixelsPerGraphicsUnit( bool device )
        {
            Graphics graphics = this.Graphics;
            float perInch;
            // Units per inch for each physical page unit, e.g. Point gives 72.
            switch ( graphics.PageUnit ) {
                case GraphicsUnit.Millimeter:
                    perInch = 25.4f;
                    break;
                case GraphicsUnit.Point:
                    perInch = 72f;
                    break;
                case GraphicsUnit.Document:
                    perInch = 300f;
                    break;
                case GraphicsUnit.Inch:
                    perInch = 1f;
                    break;
                default:
                    // Pixel, Display and World page units fall through to here: 1 for device, or
                    // PageScale for text pixels.
                    return device ? new SizeF( 1, 1 ) : new SizeF( graphics.PageScale, graphics.PageScale );
            }
            if ( !device ) {
                // For example, at a primary output device of 96 DPI with PageScale 1 in points,
                // this gives 96 / 72 ≈ 1.333 text pixels per point.
                return new SizeF( UnitPixel.PrimaryOutputDeviceDpiX / perInch * graphics.PageScale, UnitPixel.PrimaryOutputDeviceDpiY / perInch * graphics.PageScale );
            }
            // The PostScript surface works in points, so one point is 1 device unit and one
            // millimetre is 72 / 25.4 ≈ 2.83.
            if ( this.printerSurface ) {
                return new SizeF( 72f / perInch, 72f / perInch );
            }
            return new SizeF( graphics.DpiX / perInch, graphics.DpiY / perInch );
        }

        [SuppressMessage( "Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity" )]
        public virtual void DrawUnscaledImage( Image image, PointF destLocation )
        {
            // Uses the same field swap as DrawImage, so the overload does not apply Opacity twice.
            // This method does not call Track, so unscaled images leave DrawnArea unchanged.
            if ( this.opacity != 1 ) {
                float opacity = this.opacity;
                this.opacity = 1;
                try {
                    this.DrawUnscaledImage( image, destLocation, opacity );
                }
                finally {
                    this.opacity = opacity;
                }
            }
            else {
                // The image's physical dimension is combined with the Graphics DPI to get its size
                // in the measurement unit; the rectangle is then snapped to pixels.
                SizeF size = new Size2D( image.PhysicalDimension, this.DpiX, this.DpiY, this.UnitType ).ToSizeF( this.UnitType );
                RectangleF rect = new RectangleF( destLocation, size );
                rect = this.MeasurementUnitToGraphicsUnit( rect, true );

                try {
                    this.Graphics.DrawImage( image, rect.X, rect.Y, rect.Width, rect.Height );
                }
                catch ( OutOfMemoryException ) {
                }
                catch ( OverflowException ) {
                }
            }
        }

        public virtual void DrawUnscaledImage( Image image, PointF destLocation, float opacity )
        {
            opacity *= this.Opacity;
            // A product of 1 falls back to the opaque overload, and 0 draws nothing.
            if ( opacity == 1.0f ) {
                this.DrawUnscaledImage( image, destLocation );
            }
            else if ( opacity != 0 ) {
                SizeF size = new Size2D( image.PhysicalDimension, this.DpiX, this.DpiY, this.UnitType ).ToSizeF( this.UnitType );
                RectangleF rect = new RectangleF( destLocation, size );
                rect = this.MeasurementUnitToGraphicsUnit( rect, true );

                try {
                    ColorMatrix colorMatrix = new ColorMatrix();
                    colorMatrix.Matrix33 = opacity;

                    using ( ImageAttributes imageAttributes = new System.Drawing.Imaging.ImageAttributes() ) {
                        imageAttributes.SetColorMatrix( colorMatrix );

                        // This overload draws onto three corners, so on libgdiplus it can be
                        // routed through device space, while the opaque overload passes x, y,
                        // width and height directly.
                        PointF[] pts = new PointF[] { 
                            new PointF( rect.Left, rect.Top ),
                            new PointF( rect.Right, rect.Top ),
                            new PointF( rect.Left, rect.Bottom ) };
                        GraphicsUnit unit = GraphicsUnit.Pixel;
                        RectangleF srcRect = image.GetBounds( ref unit );
                        if ( libgdiplus ) {
                            this.DrawImageInDeviceSpace( image, pts, srcRect, unit, imageAttributes );
                        }
                        else {
                            this.Graphics.DrawImage( image, pts, srcRect, unit, imageAttributes );
                        }
                    }
                }
                catch ( OutOfMemoryException ) {
                }
                catch ( OverflowException ) {
                }
            }
        }

        /// <summary>
        /// Converts the caller's array in place. For gradient and image fills it hands FillBounds
        /// (the curve's bounds grown by 1) to the fill holder before FillBrush is read.
        /// </summary>
        public virtual void FillClosedCurve( PointF[] points, float tension )
        {
            this.Track( points );
            this.MeasurementUnitToGraphicsUnit( points, false );

            if ( this.IsGradientFill || this.IsImageFill ) {
                using ( GraphicsPath path = new GraphicsPath() ) {
                    path.AddClosedCurve( points, tension );
                    RectangleF rect = path.GetBounds();
                    rect.Inflate( 1, 1 );
                    this.gdiFillProperties.FillBounds = rect;
                }
            }
            Brush brush = this.FillBrush;
            if ( brush != null ) {
                try {
                    if ( libgdiplus ) {
                        using ( GraphicsPath path = new GraphicsPath( this.FillMode ) ) {
                            path.AddClosedCurve( points, tension );
                            this.Graphics.FillPath( brush, path );
                        }
                    }
                    else {
                        this.Graphics.FillClosedCurve( brush, points, this.FillMode, tension );
                    }
                }
                catch ( OutOfMemoryException ) {
                }
                catch ( OverflowException ) {
                }
            }
        }

        /// <summary>
        /// FillBounds is the converted rectangle grown by one unit on each side, set before the
        /// brush is fetched, and only for gradient or image fills.
        /// </summary>
        public virtual void FillEllipse( RectangleF rect )
        {
            this.Track( rect );
            rect = this.MeasurementUnitToGraphicsUnit( rect, false );

            if ( this.IsGradientFill || this.IsImageFill ) {
                RectangleF rectangle = rect;
                rectangle.Inflate( 1, 1 );
                this.gdiFillProperties.FillBounds = rectangle;
            }
            Brush brush = this.FillBrush;
            if ( brush != null ) {
                try {
                    this.Graphics.FillEllipse( brush, rect );
                }
                catch ( OutOfMemoryException ) {
                }
                catch ( OverflowException ) {
                }
            }
        }

        /// <summary>
        /// The fill bounds are taken from the converted path, so they are in graphics units like
        /// the shapes that get drawn.
        /// </summary>
        public virtual void FillPath( GraphicsPath path )
        {
            this.Track( path.GetBounds() );
            GraphicsPath graphicsPath = this.MeasurementUnitToGraphicsUnit( path );

            if ( this.IsGradientFill || this.IsImageFill ) {
                RectangleF rect = graphicsPath.GetBounds();
                rect.Inflate( 1, 1 );
                this.gdiFillProperties.FillBounds = rect;
            }
            Brush brush = this.FillBrush;
            if ( brush != null ) {
                try {
                    this.Graphics.FillPath( brush, graphicsPath );
                }
                catch ( OutOfMemoryException ) {
                }
                catch ( OverflowException ) {
                }
            }
            if ( !ReferenceEquals( graphicsPath, path ) ) {
                graphicsPath.Dispose();
            }
        }

        public virtual void FillPie( RectangleF rect, float startAngle, float sweepAngle )
        {
            this.Track( rect );
            // A zero width or height skips the conversion and the drawing, though Track has
            // already run.
            if ( ( rect.Height != 0 ) && ( rect.Width != 0 ) ) {
                rect = this.MeasurementUnitToGraphicsUnit( rect, false );

                if ( this.IsGradientFill || this.IsImageFill ) {
                    RectangleF rectangle = rect;
                    rectangle.Inflate( 1, 1 );
                    this.gdiFillProperties.FillBounds = rectangle;
                }
                Brush brush = this.FillBrush;
                if ( brush != null ) {
                    try {
                        this.Graphics.FillPie( brush, rect.Left, rect.Top, rect.Width, rect.Height, startAngle, sweepAngle );
                    }
                    catch ( OutOfMemoryException ) {
                    }
                    catch ( OverflowException ) {
                    }
                }
            }
        }

        /// <summary>
        /// Converts the caller's array in place and, for gradient or image fills, sets FillBounds
        /// from the polygon's bounds grown by 1.
        /// </summary>
        public virtual void FillPolygon( PointF[] points )
        {
            this.Track( points );
            this.MeasurementUnitToGraphicsUnit( points, false );

            if ( this.IsGradientFill || this.IsImageFill ) {
                using ( GraphicsPath path = new GraphicsPath() ) {
                    path.AddPolygon( points );
                    RectangleF rect = path.GetBounds();
                    rect.Inflate( 1, 1 );
                    this.gdiFillProperties.FillBounds = rect;
                }
            }
            Brush brush = this.FillBrush;
            if ( brush != null ) {
                try {
                    this.Graphics.FillPolygon( brush, points );
                }
                catch ( OutOfMemoryException ) {
                }
                catch ( OverflowException ) {
                }
            }
        }

        /// <summary>
        /// Follows the FillEllipse pattern; the rectangle is passed as four floats.
        /// </summary>
        public virtual void FillRectangle( RectangleF rect )
        {
            this.Track( rect );
            rect = this.MeasurementUnitToGraphicsUnit( rect, false );

            if ( this.IsGradientFill || this.IsImageFill ) {
                RectangleF rectangle = rect;
                rectangle.Inflate( 1, 1 );
                this.gdiFillProperties.FillBounds = rectangle;
            }
            Brush brush = this.FillBrush;
            if ( brush != null ) {
                try {
                    this.Graphics.FillRectangle( brush, rect.Left, rect.Top, rect.Width, rect.Height );
                }
                catch ( OutOfMemoryException ) {
                }
                catch ( OverflowException ) {
                }
            }
        }

        /// <summary>
        /// The point goes through the installed world transform and is converted to the measurement
        /// unit. It is then zoomed, rounded to whole device pixels on each axis and unzoomed.
        /// Finally it is mapped back with the stored inverse, e.g. 10.3 pixels becomes 10. Before
        /// the first UpdateTransformMatrix the inverse is null and the point is left in transformed
        /// coordinates.
        /// </summary>
        protected internal PointF FitToPixel( PointF point )
        {
            PointF[] points = new PointF[] { point };
            Matrix matrix = this.Graphics.Transform;
            using ( matrix ) {
                matrix.TransformPoints( points );
            }
            point = points[0];
            Point2D model = new Point2D( point, this.Graphics, this.UnitType );
            // Where the page scale is folded into Graphics.Transform the point is already zoomed.
            ZoomLevel zoomLevel = new ZoomLevel( libgdiplus ? 100 : this.ZoomLevel );
            model = zoomLevel.OriginalToZoomed( model );
            model = new Point2D(
                UnitPixel.FromPixel( Math.Round( UnitPixel.ToPixel( model.X, this.DpiX ).Value ), this.DpiX, this.UnitType ),
                UnitPixel.FromPixel( Math.Round( UnitPixel.ToPixel( model.Y, this.DpiY ).Value ), this.DpiY, this.UnitType ) );
            point = zoomLevel.ZoomedToOriginal( model ).ToPointF( this.Graphics );
            if ( this.invertedGraphicsTransform != null ) {
                points[0] = point;
                this.invertedGraphicsTransform.TransformPoints( points );
                point = points[0];
            }

            return point;
        }

        /// <summary>
        /// Sizes are not passed through the world transform. Unlike the point overload this uses
        /// ZoomLevel even on libgdiplus, rounding width and height to whole pixels at that zoom.
        /// </summary>
        protected internal SizeF FitToPixel( SizeF size )
        {
            Size2D model = new Size2D( size, this.Graphics, this.UnitType );
            ZoomLevel zoomLevel = new ZoomLevel( this.ZoomLevel );
            model = zoomLevel.OriginalToZoomed( model );
            model = new Size2D(
                UnitPixel.FromPixel( Math.Round( UnitPixel.ToPixel( model.Width, this.DpiX ).Value ), this.DpiX, this.UnitType ),
                UnitPixel.FromPixel( Math.Round( UnitPixel.ToPixel( model.Height, this.DpiY ).Value ), this.DpiY, this.UnitType ) );
            size = zoomLevel.ZoomedToOriginal( model ).ToSizeF( this.Graphics );

            return size;
        }

        /// <summary>
        /// The conversion scale comes from converting a 1×1 size. The path is cloned only when a
        /// conversion is needed, so callers should dispose the result only when it differs from
        /// their own path.
        /// </summary>
        protected internal GraphicsPath GraphicsUnitToMeasurementUnit( GraphicsPath path )
        {
            if ( this.needMeasurementUnitToGraphicsUnitConversion ) {
                path = (GraphicsPath)path.Clone();
                SizeF actSize = new System.Drawing.Size( 1, 1 );
                SizeF mesSize = this.GraphicsUnitToMeasurementUnit( actSize );
                float xScale = (float)new Scale( mesSize.Width, actSize.Width ).Value;
                float yScale = (float)new Scale( mesSize.Height, actSize.Height ).Value;
                Matrix matrix = new Matrix();
                using ( matrix ) {
                    matrix.Scale( xScale, yScale );
                    path.Transform( matrix );
                }
            }

            return path;
        }

        protected internal PointF GraphicsUnitToMeasurementUnit( PointF point )
        {
            if ( this.needMeasurementUnitToGraphicsUnitConversion ) {
                point = new Point2D( point, this.Graphics, this.UnitType ).ToPointF( this.UnitType );
            }
            return point;
        }

        protected internal RectangleF GraphicsUnitToMeasurementUnit( RectangleF rect )
        {
            if ( this.needMeasurementUnitToGraphicsUnitConversion ) {
                // Only the two opposite corners are converted, which is enough for an axis-aligned
                // rectangle.
                PointF[] points = new PointF[] { new PointF( rect.Left, rect.Top ), new PointF( rect.Right, rect.Bottom ) };
                this.GraphicsUnitToMeasurementUnit( points );
                rect = RectangleF.FromLTRB( points[0].X, points[0].Y, points[1].X, points[1].Y );
            }
            return rect;
        }

        protected internal SizeF GraphicsUnitToMeasurementUnit( SizeF size )
        {
            // Treated as a point so the width and height are converted like coordinates.
            PointF point = (PointF)size;
            return new SizeF( this.GraphicsUnitToMeasurementUnit( point ) );
        }

        protected internal void GraphicsUnitToMeasurementUnit( PointF[] points )
        {
            if ( this.needMeasurementUnitToGraphicsUnitConversion ) {
                for ( int i = 0; i < points.Length; i++ ) {
                    PointF point = points[i];
                    points[i] = this.GraphicsUnitToMeasurementUnit( point );
                }
            }
        }

        protected internal float GraphicsUnitToMeasurementUnit( float value )
        {
            if ( this.needMeasurementUnitToGraphicsUnitConversion ) {
                value = (float)MeasurementUnit.ConvertFromGraphicsUnitValue( value, this.Graphics, this.UnitType );
            }
            return value;
        }

        public virtual bool IsVisible( PointF point )
        {
            return this.RenderArea.Contains( point );
        }

        public virtual bool IsVisible( RectangleF rect )
        {
            return this.RenderArea.IntersectsWith( rect );
        }

        /// <summary>
        /// The same approach as GraphicsUnitToMeasurementUnit(GraphicsPath) in the other direction:
        /// a 1×1 size converted without fitting gives the x and y factors for a clone of the path.
        /// </summary>
        [SuppressMessage( "Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity" )]
        protected internal GraphicsPath MeasurementUnitToGraphicsUnit( GraphicsPath path )
        {
            if ( this.needMeasurementUnitToGraphicsUnitConversion ) {
                path = (GraphicsPath)path.Clone();
                SizeF mesSize = (SizeF)new System.Drawing.Size( 1, 1 );
                SizeF actSize = this.MeasurementUnitToGraphicsUnit( mesSize, false );
                float xScale = (float)new Scale( actSize.Width, mesSize.Width ).Value;
                float yScale = (float)new Scale( actSize.Height, mesSize.Height ).Value;
                Matrix matrix = new Matrix();
                using ( matrix ) {
                    matrix.Scale( xScale, yScale );
                    path.Transform( matrix );
                }
            }

            return path;
        }

        protected internal float MeasurementUnitToGraphicsUnit( float value )
        {
            if ( this.needMeasurementUnitToGraphicsUnitConversion ) {
                value = (float)MeasurementUnit.ConvertToGraphicsUnitValue( new MeasurementUnit( value, this.UnitType ), this.Graphics );
            }
            return value;
        }

        /// <summary>
        /// Unit conversion happens first and pixel fitting second, since FitToPixel works on
        /// graphics-unit coordinates.
        /// </summary>
        protected internal PointF MeasurementUnitToGraphicsUnit( PointF point, bool fitToPixel )
        {
            if ( this.needMeasurementUnitToGraphicsUnitConversion ) {
                point = new Point2D( point, this.UnitType ).ToPointF( this.Graphics );
            }
            if ( fitToPixel ) {
                point = this.FitToPixel( point );
            }
            return point;
        }

        /// <summary>
        /// With fitting, the location and size are snapped independently, so the right edge is the
        /// rounded position plus the rounded size.
        /// </summary>
        protected internal RectangleF MeasurementUnitToGraphicsUnit( RectangleF rect, bool fitToPixel )
        {
            if ( this.needMeasurementUnitToGraphicsUnitConversion || fitToPixel ) {
                PointF position = this.MeasurementUnitToGraphicsUnit( rect.Location, fitToPixel );
                SizeF size = this.MeasurementUnitToGraphicsUnit( rect.Size, fitToPixel );

                rect = new RectangleF( position, size );
            }
            return rect;
        }

        protected internal SizeF MeasurementUnitToGraphicsUnit( SizeF size, bool fitToPixel )
        {
            if ( this.needMeasurementUnitToGraphicsUnitConversion ) {
                size = new Size2D( size, this.UnitType ).ToSizeF( this.Graphics );
            }
            if ( fitToPixel ) {
                size = this.FitToPixel( size );
            }

            return size;
        }

        /// <summary>
        /// Changes the array in place and leaves it untouched when there is neither a conversion
        /// nor fitting to do.
        /// </summary>
        protected internal void MeasurementUnitToGraphicsUnit( PointF[] points, bool fitToPixel )
        {
            if ( this.needMeasurementUnitToGraphicsUnitConversion || fitToPixel ) {
                for ( int i = 0; i < points.Length; i++ ) {
                    PointF point = points[i];
                    points[i] = this.MeasurementUnitToGraphicsUnit( point, fitToPixel );
                }
            }
        }

        /// <summary>
        /// Measured from a single point with no width limit. On libgdiplus the result is divided by
        /// the text pixels per graphics unit before it is converted back to the measurement unit.
        /// </summary>
        public virtual SizeF MeasureString( string text )
        {
            Font font = this.TextFont;
            StringFormat stringFormat = this.TextStringFormat;
            if ( ( font != null ) && ( stringFormat != null ) ) {
                SizeF size = this.Graphics.MeasureString( text, font, PointF.Empty, stringFormat );
                // libgdiplus measures in screen pixels (see BeginPixelText).
                if ( libgdiplus ) {
                    SizeF pixels = this.PixelsPerGraphicsUnit( false );
                    size = new SizeF( size.Width / pixels.Width, size.Height / pixels.Height );
                }
                return this.GraphicsUnitToMeasurementUnit( size );
            }
            return SizeF.Empty;

        }

        public virtual SizeF MeasureString( string text, float maxWidth )
        {
            Font font = this.TextFont;
            StringFormat stringFormat = this.TextStringFormat;
            if ( ( font != null ) && ( stringFormat != null ) ) {
                Graphics graphics = this.Graphics;
                maxWidth = this.MeasurementUnitToGraphicsUnit( maxWidth );
                SizeF pixels = libgdiplus ? this.PixelsPerGraphicsUnit( false ) : new SizeF( 1, 1 );
                // The width limit is truncated to an int in the Graphics' measuring units, e.g.
                // 50.7 becomes 50, after multiplying by the text pixels per unit on libgdiplus.
                SizeF size = graphics.MeasureString( text, font, (int)( maxWidth * pixels.Width ), stringFormat );
                size = new SizeF( size.Width / pixels.Width, size.Height / pixels.Height );
                return this.GraphicsUnitToMeasurementUnit( size );
            }
            return SizeF.Empty;

        }

        protected virtual void OnPropertyChanged( PropertyChangedEventArgs e )
        {
            if ( this.PropertyChanged != null ) {
                this.PropertyChanged( this, e );
            }
        }

        protected void RaisePropertyChangedEvent( string propertyName )
        {
            PropertyChangedEventArgs e = new PropertyChangedEventArgs( propertyName );
            this.OnPropertyChanged( e );
        }

        /// <summary>
        /// While the state object applies its saved values, transform rebuilds are only recorded.
        /// The state is disposed when it supports that, and at most one rebuild runs afterwards,
        /// even when the restore threw.
        /// </summary>
        public virtual void RestoreState( IRenderGraphicsState state )
        {
            this.delayUpdateTransformMatrix = true;
            try {
                state.RestoreState();
            }
            finally {
                if ( state is IDisposable ) {
                    ( state as IDisposable ).Dispose();
                }
                this.delayUpdateTransformMatrix = false;
                if ( this.needUpdateTransformMatrix ) {
                    this.UpdateTransformMatrix();
                }
            }
        }

        /// <summary>
        /// Each call returns a new state snapshot; pass it once to RestoreState, which disposes it.
        /// </summary>
        public virtual IRenderGraphicsState SaveState()
        {
            RenderGraphicsState state = new RenderGraphicsState( (IRenderGraphics)this );
            state.SaveState();
            return state;
        }

        /// <summary>
        /// Sets <see cref="TextProperties">TextProperties</see> and <see cref="FillProperties">FillProperties</see> and OutlineProperties properties
        /// to the values defined in the specified style.
        /// </summary>
        /// <param name="style">The style to set <see cref="TextProperties">TextProperties</see> and OutlineProperties properties from.</param>
        /// <exception cref="ArgumentNullException"><paramref name="style">style</paramref> is a null reference.</exception>
        public virtual void SetStyle( Style style )
        {
            // A style with a SharedStyle is replaced by it, one level deep; the three property
            // holders then receive its text, outline and fill properties directly, with no events.
            if ( style == null ) {
                throw new ArgumentNullException( "style" );
            }
            if ( style.SharedStyle != null ) {
                style = style.SharedStyle;
            }

            this.gdiTextProperties.Properties = style.TextProperties;
            this.gdiOutlineProperties.Properties = style.OutlineProperties;
            this.gdiFillProperties.Properties = style.FillProperties;
        }

        protected void UpdateGraphicsUnit()
        {
            // Set to true first, so an unsupported unit throws with the flag still true and
            // PageUnit left as it was.
            this.needMeasurementUnitToGraphicsUnitConversion = true;
            switch ( this.unitType ) {
                case MeasurementUnitType.Millimeter:
                    this.Graphics.PageUnit = GraphicsUnit.Millimeter;
                    this.needMeasurementUnitToGraphicsUnitConversion = false;
                    break;
                case MeasurementUnitType.Centimeter:
                    this.Graphics.PageUnit = GraphicsUnit.Millimeter;
                    this.needMeasurementUnitToGraphicsUnitConversion = true;
                    break;
                case MeasurementUnitType.Inch:
                    this.Graphics.PageUnit = GraphicsUnit.Millimeter;
                    this.needMeasurementUnitToGraphicsUnitConversion = true;
                    break;
                case MeasurementUnitType.Foot:
                    this.Graphics.PageUnit = GraphicsUnit.Millimeter;
                    this.needMeasurementUnitToGraphicsUnitConversion = true;
                    break;
                case MeasurementUnitType.Pica:
                    this.Graphics.PageUnit = GraphicsUnit.Point;
                    this.needMeasurementUnitToGraphicsUnitConversion = true;
                    break;
                case MeasurementUnitType.PostScriptPica:
                    this.Graphics.PageUnit = GraphicsUnit.Point;
                    this.needMeasurementUnitToGraphicsUnitConversion = true;
                    break;
                case MeasurementUnitType.Point:
                    this.Graphics.PageUnit = GraphicsUnit.Point;
                    this.needMeasurementUnitToGraphicsUnitConversion = true;
                    break;
                // Pixel, DevicePixel and GdiScreen are drawn with a Point page unit and converted
                // on every call.
                case MeasurementUnitType.Pixel:
                    this.Graphics.PageUnit = GraphicsUnit.Point;
                    this.needMeasurementUnitToGraphicsUnitConversion = true;
                    break;
                case MeasurementUnitType.PostScriptPoint:
                    this.Graphics.PageUnit = GraphicsUnit.Point;
                    this.needMeasurementUnitToGraphicsUnitConversion = false;
                    break;
                case MeasurementUnitType.DevicePixel:
                case MeasurementUnitType.GdiScreen:
                    this.Graphics.PageUnit = GraphicsUnit.Point;
                    this.needMeasurementUnitToGraphicsUnitConversion = true;
                    break;
                case MeasurementUnitType.Twips:
                    this.Graphics.PageUnit = GraphicsUnit.Document;
                    this.needMeasurementUnitToGraphicsUnitConversion = false;
                    break;
                case MeasurementUnitType.DocumentUnit:
                    this.Graphics.PageUnit = GraphicsUnit.Document;
                    this.needMeasurementUnitToGraphicsUnitConversion = true;
                    break;
                default:
                    throw new NotSupportedException( string.Format( "MeasurementUnitType.{0} is not supported", this.unitType ) );
            }
        }

        /// <summary>
        /// Steps: start from a clone of the user transform, append the shadow offset and then the
        /// negated origin, and convert the resulting translation from the measurement unit to
        /// graphics units. For example, 1 by 0.5 inch becomes 25.4 by 12.7 mm, while the rotation
        /// and scale elements are kept as they are. On libgdiplus the page scale is appended last.
        /// The result is installed, inverted for FitToPixel, checked for rotation and disposed.
        /// </summary>
        protected virtual void UpdateTransformMatrix()
        {
            if ( !this.Disposed ) {
                if ( this.delayUpdateTransformMatrix ) {
                    this.needUpdateTransformMatrix = true;
                    return;
                }

                Matrix matrix = this.Transform;
                if ( this.RenderShadow ) {
                    if ( !this.ShadowOffset.IsEmpty ) {
                        matrix.Translate( this.shadowOffset.Width, this.shadowOffset.Height, MatrixOrder.Append );
                    }
                }
                if ( !this.Origin.IsEmpty ) {
                    matrix.Translate( -Origin.X, -Origin.Y, MatrixOrder.Append );
                }
                // Only the translation is converted, because the user transform's linear part is
                // unitless while its offsets are in the measurement unit.
                SizeF mtrxOffsetSize = new SizeF( matrix.OffsetX, matrix.OffsetY );
                SizeF actOffsetSize = MeasurementUnitToGraphicsUnit( mtrxOffsetSize, false );
                if ( mtrxOffsetSize != actOffsetSize ) {
                    Matrix newMatrix = matrix;
                    matrix = new Matrix( matrix.Elements[0], matrix.Elements[1], matrix.Elements[2], matrix.Elements[3], actOffsetSize.Width, actOffsetSize.Height );
                    newMatrix.Dispose();
                }
                if ( libgdiplus && ( this.Graphics.PageScale != 1 ) ) {
                    // Appended last, so the translation is scaled as well; that matches GDI+,
                    // where PageScale applies after the world transform.
                    matrix.Scale( this.Graphics.PageScale, this.Graphics.PageScale, MatrixOrder.Append );
                }
                this.Graphics.Transform = matrix;

                if ( this.invertedGraphicsTransform != null ) {
                    this.invertedGraphicsTransform.Dispose();
                }
                this.invertedGraphicsTransform = matrix.Clone();
                this.invertedGraphicsTransform.Invert();

                // Non-zero off-diagonal elements mean a rotation or shear, which turns off the
                // pixel-snapping paths in the line methods.
                this.hasRotation = ( matrix.Elements[1] != 0 ) || ( matrix.Elements[2] != 0 );

                matrix.Dispose();

                this.needUpdateTransformMatrix = false;
            }
        }

        /// <summary>
        /// Solid pens never need the emergency pen. A dashed pen needs it once any consecutive pair
        /// of points is more than 5000 graphics units apart on either axis, or, for more than two
        /// points, the closing pair from last to first is. A line from 0 to 6000 mm is an example.
        /// </summary>
        protected virtual bool UseEmergencyPen( Pen pen, PointF[] points )
        {
            if ( pen == null ) {
                throw new ArgumentNullException( "pen" );
            }
            if ( points == null ) {
                throw new ArgumentNullException( "points" );
            }

            if ( pen.DashStyle == DashStyle.Solid ) {
                return false;
            }

            for ( int i = 1; i < points.Length; i++ ) {
                if ( ( Math.Abs( points[i].X - points[i - 1].X ) > 5000 )
                    || ( Math.Abs( points[i].Y - points[i - 1].Y ) > 5000 ) )
                {
                    return true;
                }
            }
            if ( points.Length > 2 ) {
                if ( ( Math.Abs( points[0].X - points[points.Length - 1].X ) > 5000 )
                    || ( Math.Abs( points[0].Y - points[points.Length - 1].Y ) > 5000 ) )
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// For a rectangle, a dashed pen needs the emergency pen once either the width or the
        /// height exceeds 5000 graphics units.
        /// </summary>
        protected virtual bool UseEmergencyPen( Pen pen, RectangleF rect )
        {
            if ( pen == null ) {
                throw new ArgumentNullException( "pen" );
            }

            if ( pen.DashStyle == DashStyle.Solid ) {
                return false;
            }

            if ( ( rect.Height <= 5000 ) && ( rect.Width <= 5000 ) ) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Adds the rectangle, in the current units before the transform, to the drawn area.
        /// </summary>
        private void Track( RectangleF rect )
        {
            // All four corners are passed so that a rotated user transform still gives the full
            // extent of the rectangle.
            this.Track( new PointF[] { rect.Location, new PointF( rect.Right, rect.Top ), new PointF( rect.Right, rect.Bottom ), new PointF( rect.Left, rect.Bottom ) } );
        }

        /// <summary>
        /// Adds the bounds of the points, in the current units before the transform, to the drawn
        /// area.
        /// </summary>
        private void Track( PointF[] points )
        {
            if ( ( points == null ) || ( points.Length == 0 ) ) {
                return;
            }
            // Works on a copy, so the caller's points are not transformed; only the user matrix is
            // applied, not the origin, the shadow offset or any unit conversion.
            PointF[] page = (PointF[])points.Clone();
            if ( this.matrix != null ) {
                this.matrix.TransformPoints( page );
            }
            // The extent starts as a zero-size rectangle at the first point and grows to the
            // bounding box of all the points.
            RectangleF extent = new RectangleF( page[0], SizeF.Empty );
            foreach ( PointF point in page ) {
                extent = RectangleF.FromLTRB( Math.Min( extent.Left, point.X ), Math.Min( extent.Top, point.Y ), Math.Max( extent.Right, point.X ), Math.Max( extent.Bottom, point.Y ) );
            }
            this.drawnArea = ( this.drawnArea == RectangleF.Empty ) ? extent : RectangleF.Union( this.drawnArea, extent );
        }
		#endregion
	}

	#endregion
}
