using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Actions;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.DesktopHost.Tools;
using IxdaLio.Rendering.GdiPlus;

namespace IxdaLio.DesktopHost
{
 #region PageViewer class

 /// <summary>
 /// A control capable to draw a Cycad page in a windows form.
 /// </summary>
 public partial class PageViewer : UserControl
 {
  #region Public methods

  #region Overridden On<EventType> functions

  /// <see cref="System.Windows.Forms.Control.OnPaint"/>
  protected override void OnPaint(PaintEventArgs e)
  {
   if (Page == null) return;

   Graphics g = e.Graphics;
   g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
   g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

   ZoomLevel adjustedZoomLevel = AdjustedZoomLevel;

   Size2D pageSize = Page.PageView.ViewRectangle.Size;
   // An empty page view has nothing to draw and could give a zero-sized render area.
   if (pageSize.Width.IsEmpty || pageSize.Height.IsEmpty)
    return;

   Point2D pageOrigin = Page.PageView.ViewRectangle.Location;
   Rectangle2D pageClipBounds = new Rectangle2D(pageOrigin, pageSize);
   MeasurementUnitType sourceMeasurementUnitType = MeasurementUnitType.Point;

   // Set up the graphics state
   System.Drawing.Drawing2D.GraphicsState graphicsState = g.Save();

   // Set up the render engine
   using (RenderToScreenEngine renderToScreenEngine = new RenderToScreenEngine(g, sourceMeasurementUnitType))
   {
    IRenderGraphics renderGraphics = renderToScreenEngine.Graphics;

    // Set up the shadow offset, we can control the offset during drawing.
    renderGraphics.ShadowOffset = Page.ShadowOffset.ToSizeF(sourceMeasurementUnitType);

    // Set up zoom level: (X and Y are logically linked in Cycad)
    renderToScreenEngine.Graphics.ZoomLevel = (float) adjustedZoomLevel;
    renderToScreenEngine.Graphics.Origin = pageOrigin.ToPointF(sourceMeasurementUnitType);
    renderToScreenEngine.Graphics.RenderArea = pageClipBounds.ToRectangleF(sourceMeasurementUnitType);

    // Route A runs only inside the nested Update() at the end of this method, so it relies on the
    // cached layers still being on screen outside the small ruler rectangles.
    if (drawingRulerHints) 
    {
     // Route A: We are drawing ruler hints, we call a specific set of methods
     // for speed and other advantages.
     DrawRulers(renderToScreenEngine, pageClipBounds);
    }
    else
    {
     //
     // Route B: We want to re-draw all or part of the page.
     //

     #region 1. Draw the background

     if (!Page.BulkUpdate)
     {
      // Render the background on the area visible on the screen:
      if (imagePageBackground == null)
      {
       // The caches are sized to the client area when they are created. OnResize does not recreate
       // them here; that is left to UpdatePageRenderSize.
       Size imageSize = this.ClientSize;
       imagePageBackground = new Bitmap(imageSize.Width, imageSize.Height,
        PixelFormat.Format32bppPArgb);
       // A new bitmap has no content yet, so the background must be rendered into it now.
       redrawPageBackground = true;
      }

      if (redrawPageBackground)
      {
       if (imagePageBackground != null)
       {
        using (Graphics backgroundGraphics = Graphics.FromImage(imagePageBackground))
        using (RenderToScreenEngine backgroundRenderToScreenEngine = 
         new RenderToScreenEngine(backgroundGraphics, sourceMeasurementUnitType))
        {
         backgroundRenderToScreenEngine.Graphics.ShadowOffset =
          renderToScreenEngine.Graphics.ShadowOffset;
         backgroundRenderToScreenEngine.Graphics.ZoomLevel =
          renderToScreenEngine.Graphics.ZoomLevel;
         backgroundRenderToScreenEngine.Graphics.Origin =
          renderToScreenEngine.Graphics.Origin;
         backgroundRenderToScreenEngine.Graphics.RenderArea =
          renderToScreenEngine.Graphics.RenderArea;

         DrawBackground(backgroundRenderToScreenEngine, pageClipBounds);
        }
       }
       redrawPageBackground = false;
      }
     }

     // 2. Render the cached image:
     if (imagePageBackground != null)
     {
      // We don't want any clipping or coordinate conversion:
      // 0,0,100 | IDENTITY
      double bkupZoom = renderToScreenEngine.Graphics.ZoomLevel;
      PointF bkupPagePoint = renderToScreenEngine.Graphics.Origin;
      renderToScreenEngine.Graphics.ZoomLevel = 100;
      renderToScreenEngine.Graphics.Origin = PointF.Empty;
      renderToScreenEngine.Graphics.DrawUnscaledImage(imagePageBackground, PointF.Empty);
      renderToScreenEngine.Graphics.Origin = bkupPagePoint;
      renderToScreenEngine.Graphics.ZoomLevel = bkupZoom;
     }
     else
     {
      DrawBackground(renderToScreenEngine, pageClipBounds);
     }

     #endregion

     #region 2. Draw contents

     if (!Page.BulkUpdate)
     {
      // Go through all contents and look for elements coming into view:
      if (NeedUpdateVisibleElements)
       UpdateVisibleElements(renderToScreenEngine);

      if (imagePageContents == null)
      {
       Size imageSize = this.ClientSize;
       imagePageContents = new Bitmap(imageSize.Width, imageSize.Height,
        PixelFormat.Format32bppPArgb);
       contentsClipBounds = ClientRectangle;
      }

      if (!contentsClipBounds.IsEmpty)
      {
       Rectangle2D contentsBounds = pageClipBounds;
       // A dirty rectangle the size of the whole client area means a full redraw; only a smaller
       // rectangle is converted from control pixels to page units.
       if (contentsClipBounds.Size != ClientSize)
       {
        contentsBounds = new Rectangle2D(contentsClipBounds, DpiX, DpiY,
         sourceMeasurementUnitType);
        contentsBounds = ControlToPage(contentsBounds);
       }

       if (imagePageContents != null)
       {
        using (Graphics contentsGraphics = Graphics.FromImage(imagePageContents))
        using (RenderToScreenEngine contentsRenderToScreenEngine = 
         new RenderToScreenEngine(contentsGraphics, sourceMeasurementUnitType))
        {
         contentsRenderToScreenEngine.Graphics.ShadowOffset =
          renderToScreenEngine.Graphics.ShadowOffset;
         contentsRenderToScreenEngine.Graphics.ZoomLevel =
          renderToScreenEngine.Graphics.ZoomLevel;
         contentsRenderToScreenEngine.Graphics.Origin =
          renderToScreenEngine.Graphics.Origin;
         contentsRenderToScreenEngine.Graphics.RenderArea =
          renderToScreenEngine.Graphics.RenderArea;
         // When only part of the control is dirty, the contents engine renders just that page
         // area; the render area clips its graphics, so the Clear below clears only that area.
         if (contentsClipBounds.Size != ClientSize)
         {
          contentsRenderToScreenEngine.Graphics.RenderArea =
           contentsBounds.ToRectangleF(sourceMeasurementUnitType);
         }
        
         contentsGraphics.Clear(System.Drawing.Color.Transparent);
         SimpleElementCollection selectedElements =
          DrawContents(contentsRenderToScreenEngine, pageClipBounds);

         // Selection attributes are drawn as a second pass over the contents, so that marks sit
         // above every element.
         contentsRenderToScreenEngine.RenderSelectionAttributes = true;
         // The loop walks backwards so that RemoveAt does not shift the elements still to be
         // checked; only elements that need selection marks stay in the list.
         for (int i = selectedElements.Count - 1; i >= 0; i--)
         {
          if (!selectedElements[i].NeedRenderSelectionAttributes(
           contentsRenderToScreenEngine))
           selectedElements.RemoveAt(i);
         }

         // Draw on the Cache:
         ElementFunctionality.DrawElements(
          contentsRenderToScreenEngine, selectedElements);
        } // using
       }
       else if (contentsClipBounds.Size != ClientSize)
       {
        renderToScreenEngine.Graphics.RenderArea = 
         contentsBounds.ToRectangleF(sourceMeasurementUnitType);
       }

       // Invalidate clipping region by resetting it
       contentsClipBounds = Rectangle.Empty;
      }
     }
     else
     {
      // Refresh the whole content clipping region
      contentsClipBounds = ClientRectangle;
     }

     // Render the Contents cache or content to screen
     if (imagePageContents != null)
     {
      double bkupZoom = renderToScreenEngine.Graphics.ZoomLevel;
      PointF bkupPagePoint = renderToScreenEngine.Graphics.Origin;
      renderToScreenEngine.Graphics.ZoomLevel = 100;
      renderToScreenEngine.Graphics.Origin = PointF.Empty;
      renderToScreenEngine.Graphics.DrawUnscaledImage(imagePageContents, PointF.Empty);
      renderToScreenEngine.Graphics.Origin = bkupPagePoint;
      renderToScreenEngine.Graphics.ZoomLevel = bkupZoom;
     }
     else
     {
      SimpleElementCollection selectedElements = DrawContents(renderToScreenEngine,
       pageClipBounds);

      renderToScreenEngine.RenderSelectionAttributes = true;
      for (int i = selectedElements.Count - 1; i >= 0; i--)
      {
       if (!selectedElements[i].NeedRenderSelectionAttributes(renderToScreenEngine))
        selectedElements.RemoveAt(i);
      }

      ElementFunctionality.DrawElements(renderToScreenEngine, selectedElements);
     }

     #endregion

     #region 3. Render the current tools

     DrawCurrentTool(renderToScreenEngine, pageClipBounds);

     #endregion

     #region 4. Visual Hints

     DrawVisualHints(renderToScreenEngine, pageClipBounds);

     #endregion

     #region 5. Ruler Hints

     DrawRulers(renderToScreenEngine, pageClipBounds);

     #endregion
    } // else
   } // using

   // Restores the transform and clip state saved before the render engine changed it, before the
   // ruler repaint runs.
   g.Restore(graphicsState);
   if (rulerHintInvalidatedAreas.Count > 0)
   { 
	   // Ruler hint areas queued by RedrawRulerHintArea are painted in a second, synchronous pass:
	   // they are invalidated here, then Update() repaints them at once while drawingRulerHints is
	   // set, so OnPaint takes route A and draws only the rulers instead of the whole page. The
	   // flag must be reset afterwards, or every later paint would skip background and contents.
	   // Each area is painted on its own: Mono joins pending invalid areas into their bounding
	   // rectangle, which would take in page area that route A does not draw.
	   System.Collections.ArrayList rulerHintAreas = new System.Collections.ArrayList(rulerHintInvalidatedAreas);
	   rulerHintInvalidatedAreas.Clear();
    drawingRulerHints = true;
    foreach (Rectangle rect in rulerHintAreas)
    {
     Invalidate(rect);    
     this.Update();
    }
    drawingRulerHints = false;
   }
  }

  protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
  {
   if (PropertyChanged != null)
   { 
    PropertyChanged(this, e);
   }
  }

  #pragma warning disable 1591

  /// <see cref="System.Windows.Forms.Control.OnResize"/>
  protected override void OnResize(EventArgs e)
  {
   base.OnResize(e);
   RaiseStopRecordingEvent();
   // Resizing may change the pad area through NormalizePadArea, which should not count as an edit
   // to the document. The dirty flag is saved here and written back afterwards, and recording is
   // stopped around the change so it leaves no undo entry.
   bool restoreIsDirty = false;
   if ((Owner != null) && (Owner.Document != null))
   { 
    restoreIsDirty = Owner.Document.IsDirty;
   }
   UpdatePageRenderSize();
    
   if (Page != null) 
   { 
    // With a zoom option, the pad is always normalized. Without one, it is normalized only when
    // the view is at least as wide or as tall as the elements' bounds.
    bool mustNormalizePad = (Page.ZoomOption != PageZoomOption.None);
    if (!mustNormalizePad)
    {
     // Adjust the visible pad area to the zoom level.
     Rectangle2D elementsBounds = Page.CalculatePageBoundingRectangle();
     Rectangle2D pageBounds = Page.PageView.ViewRectangle;

     // Fixed default view points should not
     // dynamically adjust themselves.
     mustNormalizePad = (pageBounds.Width >= elementsBounds.Width) || 
      (pageBounds.Height >= elementsBounds.Height);
    }
    if (mustNormalizePad)
     NormalizePadArea();
   }
   if ((Owner != null) && (Owner.Document != null))
   {
    // Normalizing pad area on size event should not 
    // mess up our current dirty flag
    Owner.Document.IsDirty = restoreIsDirty;
   }

   RaiseRestartRecordingEvent();
  }

  /// <summary>
  /// Fires the <see cref="RestartRecording"/> event.
  /// </summary>
  /// <param name="e">Arguments of the event.</param>
  protected virtual void OnRestartRecording(EventArgs e)
  {
   if (RestartRecording != null)
   { 
    RestartRecording(this, EventArgs.Empty);
   }
  }

  protected virtual void OnStartInteractiveEdit(EventArgs e)
  {
   if (StartInteractiveEdit != null)
   { 
    StartInteractiveEdit(this, EventArgs.Empty);
   }
  }

  /// <summary>
  /// Fires the <see cref="StopRecording"/> event.
  /// </summary>
  /// <param name="e">Arguments of the event.</param>
  protected virtual void OnStopRecording(EventArgs e)
  {
   if (StopRecording != null)
   { 
    StopRecording(this, EventArgs.Empty);
   }
  }

  #pragma warning restore 1591

  #endregion

  #region Conversion Support

  /// <summary>
  /// Converts a point from its diagram coordinates to its control coordinates.
  /// </summary>
  /// <param name="diagram">Point in diagram coordinate system.</param>
  /// <returns>Point in control coordinate system.</returns>
  public Point2D PageToControl(Point2D diagram)
  {
   if (Page == null) return diagram;

   Point2D p = diagram;
   // Control coordinates have their origin at the top left of the visible view rectangle, so the
   // view origin is subtracted before zooming. For example, page point (120,80) with view origin
   // (100,50) at 200% gives (40,60).
   p.Offset(- Page.PageView.ViewRectangle.Location);

   return AdjustedZoomLevel.OriginalToZoomed(p);
  }

  /// <summary>
  /// Converts a rectangle from its diagram coordinates to its control coordinates.
  /// </summary>
  /// <param name="diagram">Rectangle in diagram coordinate system.</param>
  /// <returns>Rectangle in control coordinate system.</returns>
  public Rectangle2D PageToControl(Rectangle2D diagram)
  {
   // Location and size are converted separately: the location is shifted by the view origin, while
   // the size is only scaled.
   return new Rectangle2D(this.PageToControl(diagram.Location), this.PageToControl(diagram.Size));
  }

  /// <summary>
  /// Converts a size from its diagram representation to control dimensions.
  /// </summary>
  /// <param name="diagram">Size in diagram dimensions.</param>
  /// <returns>Size in controle dimensions.</returns>
  public Size2D PageToControl(Size2D diagram)
  {
   if (Page == null) return diagram;

   return AdjustedZoomLevel.OriginalToZoomed(diagram);
  }

  /// <summary>
  /// Converts a number from diagram representation to control representation.
  /// </summary>
  /// <param name="diagram">Measurement unit in diagram dimensions.</param>
  /// <returns>Measurement unit in control dimensions.</returns>
  public MeasurementUnit PageToControl(MeasurementUnit diagram)
  {
   if (Page == null) return diagram;

   return AdjustedZoomLevel.OriginalToZoomed(diagram);
  }

  #endregion

  /// <summary>
  /// Fires the <see cref="EndInteractiveEdit"/> event.
  /// </summary>
  public void RaiseEndInteractiveEditEvent()
  { 
   this.OnEndInteractiveEdit(EventArgs.Empty);
  }

  /// <summary>
  /// Fires the <see cref="PropertyChanged"/> event.
  /// </summary>
  /// <param name="propertyName">Name of the property.</param>
  protected void RaisePropertyChangedEvent(string propertyName)
  {
   PropertyChangedEventArgs e = new PropertyChangedEventArgs(propertyName);
   OnPropertyChanged(e);
  }

  /// <summary>
  /// Fires the <see cref="RestartRecording"/> event.
  /// </summary>
  public void RaiseRestartRecordingEvent()
  { 
   this.OnRestartRecording(EventArgs.Empty);
  }
  
  /// <summary>
  /// Fires the <see cref="StartInteractiveEdit"/> event.
  /// </summary>
  public void RaiseStartInteractiveEditEvent()
  { 
   this.OnStartInteractiveEdit(EventArgs.Empty);
  }

  /// <summary>
  /// Fires the <see cref="StopRecording"/> event.
  /// </summary>
  public void RaiseStopRecordingEvent()
  { 
   this.OnStopRecording(EventArgs.Empty);
  }

  /// <summary>
  /// Redraws the background. 
  /// </summary>
  /// <remarks>
  /// <para>It is wasteful to invoke this method and have <u>only</u> <i>false</i> as <paramref name="redrawImmediately"/> because
  /// after you might instruct the page to refresh contents, yielding a double redraw.</para>
  /// <para>Invoke this method as <c>RedrawBackground(true)</c>.</para>
  /// </remarks>
  /// <param name="redrawImmediately">false if you want to defer redraws to when the message queue is empty, true otherwise.</param>
  public void RedrawBackground(bool redrawImmediately)
  { 
   this.redrawPageBackground = true;
   Invalidate();

   if ((Page == null || !Page.BulkUpdate) && redrawImmediately)
    Update();
  }

  /// <summary>
  /// Invalidates the whole page to re-draw all the contents of it.
  /// </summary>
  /// <param name="redrawImmediately">false if you want to defer redraws to when the message queue is empty, true otherwise.</param>
  /// <seealso cref="RedrawElement"/>
  public void RedrawContents(bool redrawImmediately)
  { 
   // Instead of resetting the whole cache, record the dirty area
   // and let the drawing routine figure out what to do with this information.
   contentsClipBounds = ClientRectangle;

   Invalidate();

   if ((Page == null || !Page.BulkUpdate) && redrawImmediately)
    Update();
  }

  /// <seealso cref="RedrawContents"/>
  /// <para>It is wasteful to invoke this method and have <u>only</u> <i>false</i> as <paramref name="redrawImmediately"/> because
  /// after you might instruct the page to refresh contents, yielding a double redraw.</para>
  /// <para>Invoke this method as <c>RedrawElement(element, true)</c>.</para>
  public void RedrawElement(Element element, bool redrawImmediately)
  { 
   Rectangle elementBoundsInConrol = this.GetElementRenderArea(element);

   elementBoundsInConrol.Intersect(this.ClientRectangle);
   // Elements entirely outside the client area give an empty intersection and cause no redraw.
   if (elementBoundsInConrol.Width != 0 && elementBoundsInConrol.Height != 0)
   {
    // The dirty rectangle grows to the union of all elements redrawn before the next paint. An
    // empty rectangle is replaced, not united, because a union with Rectangle.Empty would stretch
    // the area to (0,0).
    if (contentsClipBounds.IsEmpty)
     contentsClipBounds = elementBoundsInConrol;
    else
     contentsClipBounds = Rectangle.Union(contentsClipBounds, elementBoundsInConrol);

    Invalidate(elementBoundsInConrol);
    if ((Page == null || !Page.BulkUpdate) && redrawImmediately)
     Update();
   }
  }

  /// <summary>
  /// Redraw the hint area of the <paramref name="gluePoint"/>.
  /// </summary>
  /// <param name="redrawImmediately">false if you want to defer redraws to when the message queue is empty, true otherwise.</param>
  /// <param name="gluePoint">Glue point object.</param>
  /// <returns>Rectangle that bounds the information to displayed at this glue point.</returns>
  protected Rectangle RedrawGlueHintArea(PageViewer.SuspectGluePoint gluePoint,
   bool redrawImmediately)
  {
   // Invalidate the last known area
   if (!gluePoint.LastKnownHintArea.IsEmpty)
    Invalidate(gluePoint.LastKnownHintArea);

   ElementPoint plugPoint;
   Size2D interactiveOffset;
   if (gluePoint.IsDynamic)
   { 
    plugPoint = gluePoint.PlugPoint;
    interactiveOffset = gluePoint.InteractiveOffset;
   }
   else
   { 
    // For a static pair, the hint is drawn at whichever point belongs to the static element.
    if (gluePoint.PlugPoint.Owner == gluePoint.StaticElement)
    {
     plugPoint = gluePoint.PlugPoint;
    }
    else
    {
     plugPoint = gluePoint.ConnectionPoint;
    }
    interactiveOffset = Size2D.Empty;
   }

   // A dynamic glue point takes its interactive offset into consideration.
   gluePoint.LastKnownHintArea = RedrawGlueHintArea(plugPoint, interactiveOffset,
    redrawImmediately);

   return gluePoint.LastKnownHintArea;
  }

  /// <summary>
  /// Redraws the area that contains the glue hint for peek at a fixed glue point.
  /// </summary>
  protected Rectangle RedrawGlueHintArea(PageViewer.VirtualGluePoint gluePoint,
   bool redrawImmediately)
  {
   // Invalidate the last known area
   if (!gluePoint.LastKnownHintArea.IsEmpty)
    Invalidate(gluePoint.LastKnownHintArea);

   // For fixed glue points redraw the frame of the target element
   if (!gluePoint.IsDynamic && gluePoint.ConnectionPoint == null)
   {
    Rectangle2D rect = gluePoint.Element.GetFrameRectangleBounds();
    rect = CoordinateConverter.ContainerToPage(gluePoint.Element, rect).Bounds;
    gluePoint.LastKnownHintArea = RedrawGlueHintArea(rect, redrawImmediately);
   }
   else // or redraw the area of the glue point on a dynamic glue point
   {
    Point2D p = gluePoint.Element.GetInvertedPoint(
     CoordinateConverter.PageToContainer(
     gluePoint.Element, gluePoint.Location)
     );
    PlugPoint plugPoint = PlugPoint.CreateProxy(
     gluePoint.Element, gluePoint.PlugPointType, ElementPointPositionType.Constant);
    Point2D p2 = gluePoint.Element.GetInvertedPoint(plugPoint.Location);
    // The proxy plug point is offset by the gap between the glue location and the element's point,
    // both taken in inverted element space, so the hint is drawn where the point is being dragged.
    Point2DExtended glueOffset = new Point2DExtended(p - p2);
    plugPoint.Offset = glueOffset;
    gluePoint.LastKnownHintArea = RedrawGlueHintArea(plugPoint,
     Size2D.Empty, redrawImmediately);
   }

   return gluePoint.LastKnownHintArea;
  }

  /// <summary>
  /// Redraws the area that contains the glue hint described by a <b>page area</b>.
  /// </summary>
  /// <remarks>
  /// The rectangle must be expressed in page coordinate.
  /// </remarks>
  /// <param name="gluePointArea">Rectangle bounding the point where the nearest glu peace must be located.</param>
  /// <param name="redrawImmediately">False if you want to defer redraws to when the message queue is empty, true otherwise.</param>
  protected Rectangle RedrawGlueHintArea(Rectangle2D gluePointArea, bool redrawImmediately)
  {
   MeasurementUnit sectorSize = new MeasurementUnit(
    2.5,
    MeasurementUnitType.Point);

   // The 2.5-point margin is meant to stay constant on screen, so it is converted to page units at
   // the current zoom; it is then applied twice on each side.
   sectorSize = Page.ZoomLevel.ZoomedToOriginal(sectorSize);

   gluePointArea.Inflate(new Size2D( sectorSize * 2, sectorSize * 2));
   gluePointArea = PageToControl(gluePointArea);

   Rectangle rect = Rectangle.Round(gluePointArea.ToRectangleF(DpiX, DpiY));
   // One extra pixel on each side makes up for rounding to whole pixels, so antialiased edges are
   // also repainted.
   rect.Inflate(1, 1);
   Invalidate(rect);
   if (redrawImmediately)
    Update();

   return rect;
  } 

  /// <summary>
  /// Redraws the area dependent by a specific <paramref name="gluePoint"/>.
  /// </summary>
  /// <param name="redrawImmediately">False if you want to defer redraws to when the message queue is empty, true otherwise.</param>
  /// <param name="gluePoint">Glue point object to which this redraw applies in page coordinates.</param>
  /// <param name="offset">Added to the area position information.</param>
  /// <returns>Control area bounding the information displayed at this point.</returns>
  /// <remarks>
  /// The point must be expressed in page coordinate.
  /// </remarks>
  protected Rectangle RedrawGlueHintArea(ElementPoint gluePoint,
   Size2D offset,
   bool redrawImmediately)
  {
   if (gluePoint.Owner == null) return Rectangle.Empty;

   // Create a page oriented rectangle over the point:
   Rectangle2D bounds = CoordinateConverter.ContainerToPage(
    gluePoint.Owner, gluePoint.Bounds).Bounds;

   bounds.Offset((Point2D) offset);
   return RedrawGlueHintArea(bounds, redrawImmediately);
  }

  /// <summary>
  /// Redraws the area that contains the merge hint.
  /// </summary>
  /// <param name="redrawImmediately">False if you want to defer redraws to when the message queue is empty, true otherwise.</param>
  /// <param name="mergePoint">Plug point representing the merge point.</param>
  protected void RedrawMergeHintArea(PlugPoint mergePoint, bool redrawImmediately)
  { 
   Rectangle2D area = CoordinateConverter.ContainerToPage(
    mergePoint.Owner, mergePoint.Bounds).Bounds;
   MeasurementUnit unit = LineWeight.Normal.Weight;
   area.Inflate(new Size2D(unit, unit));
   Rectangle rect = Rectangle.Round(
    PageToControl(area).ToRectangleF(DpiX, DpiY)
    );
   rect.Inflate(1, 1);
   this.Invalidate(rect);
   if (redrawImmediately)
    this.Update();
  }

  /// <summary>
  /// Redraws the hint area around a point <i>in page coordinate</i>.
  /// </summary>
  /// <param name="point">Point in page coordinates.</param>
  /// <param name="redrawImmediately">False if you want to defer redraws to when the message queue is empty, true otherwise.</param>
  protected internal void RedrawRulerHintArea(Point2D point, bool redrawImmediately)
  {
   // Points outside the visible page have no ruler hint to repaint.
   if (!Page.PageView.ViewRectangle.Contains(point)) return;

   Point2D pageLocation = Page.PageView.ViewRectangle.Location;

   bool updateDone = false;
   if (Owner.ShowRulers && Page.HorizontalRuler.RenderVisibility[((IDiagramHost) Owner).PrimaryRenderDeviceName])
   { 
    updateDone = true;
    Size2D rulerHintSize = new Size2D(Page.HorizontalRuler.RulerHintOutlineProperties.Weight.Weight,
     Page.HorizontalRuler.Height);
    // The ruler height and hint weight are screen sizes, so they are converted to page units
    // before building the page rectangle. The rectangle is centred on the ruler band at the top
    // edge of the view (or the left edge for the vertical ruler).
    rulerHintSize = this.AdjustedZoomLevel.ZoomedToOriginal(rulerHintSize);

    Rectangle2D hintArea = Rectangle2D.FromCenter(
     new Point2D(point.X, pageLocation.Y + rulerHintSize.Height / 2.0), rulerHintSize);
    Rectangle rect = Rectangle.Round(PageToControl(hintArea).ToRectangleF(DpiX, DpiY));
    rect.Inflate(1, 1);
    // Areas are only queued here. OnPaint invalidates and paints them after its main pass, so even
    // with redrawImmediately set, Update() repaints only what is already invalidated.
    rulerHintInvalidatedAreas.Add(rect);
   }

   if (Owner.ShowRulers && Page.VerticalRuler.RenderVisibility[((IDiagramHost) Owner).PrimaryRenderDeviceName])
   {
    updateDone = true;
    Size2D rulerHintSize = new Size2D(Page.VerticalRuler.Height,
     Page.VerticalRuler.RulerHintOutlineProperties.Weight.Weight);
    rulerHintSize = this.AdjustedZoomLevel.ZoomedToOriginal(rulerHintSize);

    Rectangle2D hintArea = Rectangle2D.FromCenter(
     new Point2D(pageLocation.X + rulerHintSize.Width / 2.0, point.Y), rulerHintSize);
    Rectangle rect = Rectangle.Round(PageToControl(hintArea).ToRectangleF(DpiX, DpiY));
    rect.Inflate(1, 1);
    rulerHintInvalidatedAreas.Add(rect);
   }

   if (updateDone && redrawImmediately)
    Update();
  }

  /// <summary>
  /// Redraws a hint area around the virtual mouse position.
  /// </summary>
  /// <param name="point">Virtual mouse position.</param>
  /// <param name="redrawImmediately">False if you want to defer redraws to when the message queue is empty, true otherwise.</param>
  protected void RedrawVirtualMousePositionHintArea(Point point, bool redrawImmediately)
  {
   SizeF hintSizeInPixel = HintAreaSize.ToSizeF(DpiX, DpiY);
   // The hint area is widened by one normal line weight in pixels, so the outline drawn around the
   // hint is also repainted.
   SizeF temp = new SizeF((float) UnitPixel.ToPixel(LineWeight.Normal.Weight, DpiX),
                          (float) UnitPixel.ToPixel(LineWeight.Normal.Weight, DpiY));
   
   hintSizeInPixel.Width += temp.Width;
   hintSizeInPixel.Height += temp.Height;
   Rectangle hintArea = Rectangle.Round(
    new RectangleF(new PointF(point.X - hintSizeInPixel.Width / 2f,
                              point.Y - hintSizeInPixel.Height / 2f),
			       hintSizeInPixel));
			  
   hintArea.Inflate(1, 1);
   this.Invalidate(hintArea);
   if (redrawImmediately)
    Update();
  }
  
  /// <summary>
  /// Removes a suspect glue point pair if it still exists.
  /// </summary>
  public void RemoveSuspectGluePoint(ElementPoint plugPoint, Element element)
  {
   SuspectGluePoint gluePoint = GetSuspectGluePoint(plugPoint, element);
   if (gluePoint != null)
   { 
    suspectGluePoints.Remove(gluePoint);
    RedrawGlueHintArea(gluePoint, false);
   }
  }

  /// <summary>
  /// Removes a suspect glue point pair if it still exists.
  /// </summary>
  public void RemoveSuspectGluePoint(ElementPoint plugPoint, ElementPoint connectionPoint)
  {
   SuspectGluePoint gluePoint = GetSuspectGluePoint(plugPoint, connectionPoint);
   if (gluePoint != null)
   { 
    suspectGluePoints.Remove(gluePoint);
    RedrawGlueHintArea(gluePoint, false);
   }
  }

  /// <summary>
  /// Removes all tool-tips and which-tools-available indicators.
  /// </summary>
  public void ResetVirtualMousePosition()
  {
   ResetVirtualMouseRulerHints();
   // int.MinValue on both axes serves as the "no virtual mouse position" value.
   VirtualMousePosition = new Point(int.MinValue, int.MinValue);
  }
  
  /// <summary>
  /// Removes the virtual ruler hints.
  /// </summary>
  protected void ResetVirtualMouseRulerHints()
  {
   if (Page != null)
   {
    if (Page.HorizontalRuler.RulerHints.Contains(horzVirtualMouseRulerHint))
     Page.HorizontalRuler.RulerHints.Remove(horzVirtualMouseRulerHint);
    if (Page.VerticalRuler.RulerHints.Contains(vertVirtualMouseRulerHint))
     Page.VerticalRuler.RulerHints.Remove(vertVirtualMouseRulerHint);
   }
  }

  /// <summary>
  /// Revoke any current tool actions.
  /// </summary>
  /// <param name="cancel">Indicates whether the current interactive command must be cancelled.</param>
  public void RevokeCurrentTool(bool cancel)
  {
   if (this.currentTool != null)
   { 
    ClearSuspectGluePoints();
    // The area is read before Revoke, because revoking may change the tool's bounds. The area
    // before and after is joined so that every trace of the tool is erased.
    Rectangle toolArea = currentTool.BoundingRectangle;
    currentTool.Revoke(cancel);
    // This check runs again after Revoke because Revoke may reset currentTool through
    // SetCurrentTool.
    if (currentTool != null)
    {
     Rectangle currentToolArea = currentTool.BoundingRectangle;
     if (!toolArea.Size.IsEmpty)
      toolArea = Rectangle.Union(toolArea, currentToolArea);
     else
      toolArea = currentToolArea;
     currentTool = null;
    }

    if (!toolArea.Size.IsEmpty)
    { 
     Invalidate(toolArea);
     if (Page == null || !Page.BulkUpdate)
      Update();
    }
   }
  }

  internal void SetCurrentTool(IDesktopTool tool)
  {
   this.currentTool = tool;
  } 

  /// <summary>
  /// Sets a new element as the one drag-&amp;-drop could possibly insert things to.
  /// </summary>
  /// <param name="element">New element to be the possible target of drag-&amp;-drop operations.</param>
  /// <param name="dragEventArgs">Diagram drag-&amp;-drop event arguments.</param>
  /// <remarks>
  /// If the element is the same as the current one, nothing changes.
  /// </remarks>
  protected void SetDragOverElement(Element element, DiagramDragEventArgs dragEventArgs)
  {
   // Leave is raised on the old target before enter on the new one; setting the same element again
   // raises nothing.
   if (dragOverElement != element)
   {
    if (dragOverElement != null)
    { 
     dragOverElement.RaiseDragLeaveEvent(dragEventArgs);
    }

    dragOverElement = element;
    if (dragOverElement != null)
    { 
     dragOverElement.RaiseDragEnterEvent(dragEventArgs);
    }
   }
  }

  /// <summary>
  /// Sets a new element as the one mouse actions could possibly be appilicable to.
  /// </summary>
  /// <param name="element">New element to be the target of mouse operations.</param>
  /// <param name="mouseEventArgs">Mouse event arguments.</param>
  /// <remarks>
  /// If the element is the same as the current one, nothing changes.
  /// </remarks>
  protected void SetMouseOverElement(Element element, DiagramMouseEventArgs mouseEventArgs)
  {
   if (mouseOverElement != element)
   {
    // Element mouse events are sent only when the active tool (or, with no active tool, the
    // selected tool info) asks for them. The tooltip is still updated either way.
    bool notifyEvents = (currentTool == null && Owner.CurrentToolInfo.NotifyElementMouseEvents) ||
     (currentTool != null && currentTool.NotifyElementMouseEvents);
    if ((mouseOverElement != null) && notifyEvents)
    {
     // Leave and enter are raised on the element and then on each containing element up the chain,
     // so containers see their child being hovered.
     for (Element e = mouseOverElement; e != null; e = e.Container as Element)
      e.RaiseMouseLeaveEvent(mouseEventArgs);
    }

    mouseOverElement = element;
    if ((mouseOverElement != null) && notifyEvents)
    {
     for (Element e = mouseOverElement; e != null; e = e.Container as Element)
      e.RaiseMouseEnterEvent(mouseEventArgs);
    }

    UpdateToolTip();
   }
  }

  /// <summary>
  /// Sets a new element point as the target of a mouse action.
  /// </summary>
  /// <param name="elementPoint">New element point to be the target of mouse operations.</param>
  /// <param name="mouseEventArgs">Mouse event arguments.</param>
  /// <remarks>
  /// If the element is the same as the current one, nothing changes.
  /// </remarks>
  protected void SetMouseOverElementPoint(ElementPoint elementPoint, DiagramMouseEventArgs mouseEventArgs)
  {
   if (mouseOverElementPoint != elementPoint)
   {
    bool notifyEvents = (currentTool == null && Owner.CurrentToolInfo.NotifyElementPointMouseEvents) ||
     (currentTool != null && currentTool.NotifyElementPointMouseEvents);
    if ((mouseOverElementPoint != null) && notifyEvents)
     mouseOverElementPoint.RaiseMouseLeaveEvent(mouseEventArgs);

    mouseOverElementPoint = elementPoint;
    if ((mouseOverElementPoint != null) && notifyEvents)
     mouseOverElementPoint.RaiseMouseEnterEvent(mouseEventArgs);

    UpdateToolTip();
   }
  }

  /// <summary>
  /// Sets up the styles associated with this control.
  /// </summary>
  protected virtual void SetupControlStyle()
  {
   this.SetStyle(ControlStyles.Selectable, true);
   TabStop = true;

   this.SetStyle(ControlStyles.UserPaint, true);
   this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
   this.SetStyle(ControlStyles.DoubleBuffer, true);
   // Double buffering with all painting in WM_PAINT avoids flicker from background erase.
   // ResizeRedraw repaints the whole control after a resize.
   this.SetStyle(ControlStyles.ResizeRedraw, true);
   this.UpdateStyles();
  }

  /// <summary>
  /// Unhooks page events.
  /// </summary>
  public void UnhookOwnerEvents()
  { 
   // Unsubscribing with a new delegate works because delegates compare by target and method.
   if (Owner != null)
    Owner.PropertyChanged -= new PropertyChangedEventHandler(OnOwnerPropertyChanged);
  }

  #endregion
 }

 #endregion

}
