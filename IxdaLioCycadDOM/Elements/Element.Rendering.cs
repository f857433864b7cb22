namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using IxdaLio.CycadDOM.Geometry2D;
	using IxdaLio.CycadDOM.Measurement;

	#endregion

	public abstract partial class Element
	{
		#region Events

		/// <summary>
		/// Occurs after the element has drawn itself.
		/// </summary>
		public event EventHandler DrawComplete;

		#endregion

		#region Fields

		/// <summary>
		/// What the element drew the last time (container coordinates; empty before).
		/// </summary>
		private Rectangle2D drawnArea;

		/// <summary>
		/// An engine of the kind the elements are drawn with, onto one pixel of its own (one per
		/// thread, as the engines are).
		/// </summary>
		[ThreadStatic]
		private static IRenderEngine measuringEngine;

		/// <summary>
		/// The pixel the measuring engine draws on.
		/// </summary>
		[ThreadStatic]
		private static Bitmap measuringImage;

		/// <summary>
		/// True while an element is drawn onto the measuring engine (what it changes while drawing
		/// is measured by that drawing).
		/// </summary>
		[ThreadStatic]
		private static bool measuring;

		#endregion

		#region Visibility

		/// <summary>
		/// Gets whether the element raises its change events now (not while it is loaded or its
		/// events are held back).
		/// </summary>
		protected bool CanRaiseEvents()
		{
			return !this.EventsSuspended;
		}

		/// <summary>
		/// Gets whether the element is shown on the named device (screen, printer, image...).
		/// </summary>
		public virtual bool IsVisible(string deviceName)
		{
			if (!this.Visible)
				return false;
			Element parent = this.container as Element;
			if (parent != null && !parent.IsVisible(deviceName))
				return false;
			return this.layers == null || this.layers.Visible;
		}

		/// <summary>
		/// Gets whether the element is drawn on the engine: shown on its device and lying in the
		/// area drawn.
		/// </summary>
		public virtual bool IsVisible(IRenderEngine engine)
		{
			if (engine == null)
				throw new ArgumentNullException("engine");
			if (!this.IsVisible(engine.DeviceName))
				return false;
			IRenderGraphics graphics = engine.Graphics;
			if (graphics == null)
				return true;
			RectangleF area = graphics.RenderArea;
			if (area.IsEmpty)
				return true;
			Rectangle2D bounds = this.GetRenderArea(null);
			if (bounds.IsEmpty)
				return true;
			Rectangle2D pageBounds = CoordinateConverter.ContainerToPage(this, bounds).Bounds;
			return graphics.IsVisible(pageBounds.ToRectangleF(graphics.UnitType));
		}

		/// <summary>
		/// Gets whether the viewer draws selection marks for the element.
		/// </summary>
		public virtual bool NeedRenderSelectionAttributes(IRenderEngine engine)
		{
			return this.selected && this.IsVisible(engine.DeviceName) && engine.RenderSelectionAttributes;
		}

		/// <summary>
		/// Gets whether the element shows its frame in the selected (or normal) state.
		/// </summary>
		public virtual bool HasVisibleFrame(bool selectedState)
		{
			if (this.behavior == null)
				return selectedState;
			ShowElementAttributes shown = selectedState ? this.behavior.ShowInSelectedState : this.behavior.ShowInNormalState;
			return (shown & ShowElementAttributes.Outline) != 0;
		}

		/// <summary>
		/// Gets the frame drawn around the selected element (container coordinates).
		/// </summary>
		public virtual Rectangle2D GetFrameRectangleBounds()
		{
			return this.Bounds;
		}

		/// <summary>
		/// Gets the area the element draws on (container coordinates): its bounds grown by half
		/// its outline, what it drew the last time (tags and texts outside its bounds too), and
		/// the markers of its points of the given kind (null for none).
		/// </summary>
		public virtual Rectangle2D GetRenderArea(Type elementPointType)
		{
			Rectangle2D bounds = this.Bounds;
			if (bounds.IsEmpty && bounds.Width.IsEmpty && bounds.Height.IsEmpty)
				return bounds;
			MeasurementUnit pad = this.GetOutlineWeight();
			LineCap end = this.Style == null ? null : this.Style.OutlineProperties.EndCap;
			if (end != null && end.Style != LineCapStyle.Flat)
				pad = pad * (1.0 + Math.Max(end.CalculateRelativeSize().Width, end.CalculateRelativeSize().Height));
			MeasurementUnit half = pad.ConvertTo(bounds.Left.UnitType) / 2.0;
			Rectangle2D area = Rectangle2D.FromLTRB(bounds.Left - half, bounds.Top - half, bounds.Right + half, bounds.Bottom + half);
			if (!this.drawnArea.IsEmpty)
				area = Rectangle2D.Union(area, this.drawnArea);
			if (elementPointType != null)
			{
				Rectangle2D points = this.GetElementPointsBounds(elementPointType, true);
				if (!points.IsEmpty)
					area = Rectangle2D.Union(area, points);
			}
			return area;
		}

		#endregion

		#region Rendering

		/// <summary>
		/// Draws the element: tells the engine, sets the element's transform, style and opacity,
		/// draws a shadow pass when the style has shadow colours, then shape, text and points, and
		/// raises <see cref="DrawComplete"/>.
		/// </summary>
		public virtual void Render(IRenderEngine engine)
		{
			if (engine == null)
				throw new ArgumentNullException("engine");
			if (engine.RenderSelectionAttributes)
			{
				// The viewer's second pass over the selected elements: only their marks.
				if (this.NeedRenderSelectionAttributes(engine))
					this.DrawSelectionAttributes(engine);
				return;
			}
			if (!this.IsVisible(engine))
				return;

			if (measuringImage == null)
				CreateMeasuringEngine(engine);
			engine.OnStartRendering(this);
			IRenderGraphics graphics = engine.Graphics;
			RectangleF drawnBefore = graphics.DrawnArea;
			graphics.DrawnArea = RectangleF.Empty;
			try
			{
				IRenderGraphicsState state = graphics.SaveState();
				try
				{
					this.PrepareToDraw(engine);
					if (this.HasShadow() && !graphics.RenderShadow)
					{
						IRenderGraphicsState shadowState = graphics.SaveState();
						try
						{
							graphics.RenderShadow = true;
							this.Draw(engine);
						}
						finally
						{
							graphics.RestoreState(shadowState);
						}
						this.PrepareToDraw(engine);
					}
					this.Draw(engine);
				}
				finally
				{
					graphics.RestoreState(state);
				}
				this.OnDrawComplete(new RenderEventArgs(engine));
			}
			finally
			{
				engine.OnFinishRendering(this);
				this.KeepDrawnArea(graphics, drawnBefore);
			}
		}

		/// <summary>
		/// Keeps what the element drew (the drawn area of the graphics since it began) as its drawn
		/// area, and adds it to what was drawn before.
		/// </summary>
		internal void KeepDrawnArea(IRenderGraphics graphics, RectangleF drawnBefore)
		{
			RectangleF drawn = graphics.DrawnArea;
			this.drawnArea = Rectangle2D.Empty;
			if (drawn != RectangleF.Empty)
			{
				Rectangle2D page = new Rectangle2D(drawn, graphics.UnitType);
				this.drawnArea = new Rectangle2D(CoordinateConverter.PageToContainer(this, page.Location), CoordinateConverter.PageToContainer(this, page.Size));
			}
			graphics.DrawnArea = drawnBefore == RectangleF.Empty ? drawn : drawn == RectangleF.Empty ? drawnBefore : RectangleF.Union(drawnBefore, drawn);
		}

		/// <summary>
		/// Makes the measuring engine: a copy of the engine drawing onto a pixel of its own, with
		/// no render area (every element is drawn).
		/// </summary>
		private static void CreateMeasuringEngine(IRenderEngine engine)
		{
			measuringImage = new Bitmap(1, 1);
			measuringEngine = engine.CloneEngine(engine.Graphics.CloneFromImage(measuringImage));
			if (measuringEngine != null)
				measuringEngine.Graphics.RenderArea = RectangleF.Empty;
		}

		/// <summary>
		/// Draws the element onto the measuring engine (once an element has been drawn), so that
		/// its render area takes in what it draws now. The page does so before it asks for the
		/// element to be repainted. An element that cannot be drawn yet (while it is being built)
		/// keeps the area of its last drawing.
		/// </summary>
		internal void MeasureDrawnArea()
		{
			if (measuringEngine == null || measuring)
				return;
			measuring = true;
			Rectangle2D before = this.drawnArea;
			try
			{
				this.Render(measuringEngine);
			}
			catch (Exception)
			{
			}
			finally
			{
				measuring = false;
				// What it drew before is repainted too (a tag taken away), until it is drawn again.
				if (!before.IsEmpty)
					this.drawnArea = this.drawnArea.IsEmpty ? before : Rectangle2D.Union(before, this.drawnArea);
			}
		}

		/// <summary>
		/// Gets whether the style asks for a shadow.
		/// </summary>
		private bool HasShadow()
		{
			Style style = this.Style;
			if (style == null)
				return false;
			if (style.SharedStyle != null)
				style = style.SharedStyle;
			return style.FillProperties.ShadowColor != Color.Empty || style.OutlineProperties.ShadowColor != Color.Empty;
		}

		/// <summary>
		/// Sets the graphics up for the element: its style, its opacity, and the transform from
		/// the element's local coordinates to page coordinates (onto the transform in effect).
		/// </summary>
		protected virtual void PrepareToDraw(IRenderEngine engine)
		{
			IRenderGraphics graphics = engine.Graphics;
			if (this.Style != null)
				graphics.SetStyle(this.Style);
			graphics.Opacity = graphics.Opacity * this.Opacity;

			using (Matrix local = this.GetLocalToPageMatrix(graphics.UnitType))
			{
				if (!local.IsIdentity)
				{
					Matrix transform = graphics.Transform ?? new Matrix();
					transform.Multiply(local, MatrixOrder.Prepend);
					graphics.Transform = transform;
				}
			}
		}

		/// <summary>
		/// Draws shape, text and the points shown in the normal state.
		/// </summary>
		protected virtual void Draw(IRenderEngine engine)
		{
			this.DrawShape(engine);
			this.DrawText(engine);
			this.DrawPoints(engine);
		}

		/// <summary>
		/// Draws the shape of the element (local coordinates).
		/// </summary>
		protected virtual void DrawShape(IRenderEngine engine)
		{
		}

		/// <summary>
		/// Draws the text of the element in its untransformed rectangle.
		/// </summary>
		protected virtual void DrawText(IRenderEngine engine)
		{
			if (string.IsNullOrEmpty(this.Text))
				return;
			Rectangle2D rect = this.UntransformedBounds;
			if (rect.IsEmpty)
				return;
			Rendering.DrawString(engine, this.Text, rect);
		}

		/// <summary>
		/// Draws the points the behaviour shows in the normal state (not while drawing a shadow).
		/// </summary>
		protected virtual void DrawPoints(IRenderEngine engine)
		{
			if (this.behavior == null || engine.Graphics.RenderShadow)
				return;
			ShowElementAttributes shown = this.behavior.ShowInNormalState;
			if ((shown & ShowElementAttributes.ConnectionPoints) != 0 && this.connectionPoints != null)
				this.DrawElementPoints(engine, this.connectionPoints);
			if ((shown & ShowElementAttributes.PlugPoints) != 0 && this.plugPoints != null)
				this.DrawElementPoints(engine, this.plugPoints);
			if ((shown & ShowElementAttributes.ControlPoints) != 0)
				this.DrawElementPoints(engine, this.ControlPoints);
		}

		private void DrawElementPoints(IRenderEngine engine, System.Collections.IEnumerable points)
		{
			foreach (ElementPoint point in points)
			{
				if (!point.Visible)
					continue;
				Point2D local = this.GetInvertedPoint(point.Location);
				MeasurementUnit size = point.GetMarkerSize(local.X.UnitType);
				ElementPointMarker.Draw(engine, Rectangle2D.FromCenter(local, new Size2D(size, size)),
					point.ShapeType, point.FillColor, point.OutlineColor);
			}
		}

		/// <summary>
		/// Draws the marks of the selected element over the page: its frame and the points its
		/// behaviour shows in the selected state (resize and rotation handles, connection, plug
		/// and control points, pin point), at a fixed size on the screen.
		/// </summary>
		protected virtual void DrawSelectionAttributes(IRenderEngine engine)
		{
			IRenderGraphics graphics = engine.Graphics;
			IRenderGraphicsState state = graphics.SaveState();
			try
			{
				ShowElementAttributes shown = this.behavior == null ? ShowElementAttributes.DefaultSelected : this.behavior.ShowInSelectedState;
				if (this.HasVisibleFrame(true))
				{
					Rectangle2D rect = this.UntransformedBounds;
					Point2D[] corners = new Point2D[]
					{
						new Point2D(rect.Left, rect.Top), new Point2D(rect.Right, rect.Top),
						new Point2D(rect.Right, rect.Bottom), new Point2D(rect.Left, rect.Bottom)
					};
					PointF[] frame = new PointF[corners.Length];
					for (int i = 0; i < corners.Length; i++)
						frame[i] = CoordinateConverter.ContainerToPage(this, this.GetTransformedPoint(corners[i])).ToPointF(graphics.UnitType);
					graphics.OutlineProperties = FrameOutlineProperties;
					graphics.DrawPolygon(frame);
				}
				if ((shown & ShowElementAttributes.ResizeHandles) != 0)
					this.DrawSelectionPoints(engine, this.ResizeHandles);
				if ((shown & ShowElementAttributes.RotationPoints) != 0)
					this.DrawSelectionPoints(engine, this.RotationPoints);
				if ((shown & ShowElementAttributes.ConnectionPoints) != 0 && this.connectionPoints != null)
					this.DrawSelectionPoints(engine, this.connectionPoints);
				if ((shown & ShowElementAttributes.PlugPoints) != 0 && this.plugPoints != null)
					this.DrawSelectionPoints(engine, this.plugPoints);
				if ((shown & ShowElementAttributes.ControlPoints) != 0)
					this.DrawSelectionPoints(engine, this.ControlPoints);
				if ((shown & ShowElementAttributes.PinPoint) != 0 && this.pinPoint != null)
					this.DrawSelectionPoints(engine, new ElementPoint[] { this.pinPoint });
			}
			finally
			{
				graphics.RestoreState(state);
			}
		}

		/// <summary>
		/// Draws the markers of the visible points at their page locations, sized in screen pixels.
		/// </summary>
		private void DrawSelectionPoints(IRenderEngine engine, System.Collections.IEnumerable points)
		{
			IRenderGraphics graphics = engine.Graphics;
			double zoom = graphics.ZoomLevel > 0 ? graphics.ZoomLevel / 100.0 : 1.0;
			foreach (ElementPoint point in points)
			{
				if (!point.Visible)
					continue;
				Point2D location = CoordinateConverter.ContainerToPage(this, point.Location);
				MeasurementUnit size = (MeasurementUnit)UnitPixel.FromPixel((int)point.ShapeSize, graphics.DpiX, location.X.UnitType) / zoom;
				ElementPointMarker.Draw(engine, Rectangle2D.FromCenter(location, new Size2D(size, size)),
					point.ShapeType, point.FillColor, point.OutlineColor);
			}
		}

		/// <summary>
		/// Raises <see cref="DrawComplete"/>.
		/// </summary>
		protected virtual void OnDrawComplete(RenderEventArgs e)
		{
			if (this.DrawComplete != null)
				this.DrawComplete(this, e);
		}

		/// <summary>
		/// Gets the transform from the element's local coordinates to page coordinates, for
		/// coordinates in the given unit.
		/// </summary>
		public Matrix GetLocalToPageMatrix(MeasurementUnitType unitType)
		{
			// Three points fix an affine map: the origin and the two unit vectors.
			PointF origin = this.LocalToPage(0, 0, unitType);
			PointF unitX = this.LocalToPage(1, 0, unitType);
			PointF unitY = this.LocalToPage(0, 1, unitType);
			return new Matrix(unitX.X - origin.X, unitX.Y - origin.Y, unitY.X - origin.X, unitY.Y - origin.Y, origin.X, origin.Y);
		}

		private PointF LocalToPage(double x, double y, MeasurementUnitType unitType)
		{
			Point2D point = new Point2D(new MeasurementUnit(x, unitType), new MeasurementUnit(y, unitType));
			Point2D page = CoordinateConverter.ContainerToPage(this, this.GetTransformedPoint(point));
			return page.ToPointF(unitType);
		}

		#endregion

		#region Hit testing

		/// <summary>
		/// Gets whether the point (container coordinates) lies on the element, with a pad around
		/// it.
		/// </summary>
		public virtual bool HitTest(Point2D point, IMeasurementUnit padWidth)
		{
			Rectangle2D rect = this.UntransformedBounds;
			Point2D local = this.GetInvertedPoint(point);
			MeasurementUnit pad = padWidth == null ? MeasurementUnit.Empty : new MeasurementUnit(padWidth);
			Rectangle2D grown = Rectangle2D.FromLTRB(rect.Left - pad, rect.Top - pad, rect.Right + pad, rect.Bottom + pad);
			return grown.Contains(local);
		}

		/// <summary>
		/// Moves the point (container coordinates) onto the closest place of the element's
		/// outline when that lies within the distance. Returns whether it moved.
		/// </summary>
		public virtual bool ConvertToClosestLocationOnGeometryOutline(ref Point2D point, MeasurementUnit distance)
		{
			Rectangle2D rect = this.UntransformedBounds;
			if (rect.IsEmpty && rect.Width.IsEmpty)
				return false;
			MeasurementUnitType unitType = rect.Left.UnitType;
			Point2D local = this.GetInvertedPoint(point);
			double x = MeasurementUnit.ConvertValue(local.X, unitType);
			double y = MeasurementUnit.ConvertValue(local.Y, unitType);
			double left = MeasurementUnit.ConvertValue(rect.Left, unitType);
			double top = MeasurementUnit.ConvertValue(rect.Top, unitType);
			double right = MeasurementUnit.ConvertValue(rect.Right, unitType);
			double bottom = MeasurementUnit.ConvertValue(rect.Bottom, unitType);

			double cx = Math.Min(Math.Max(x, left), right);
			double cy = Math.Min(Math.Max(y, top), bottom);
			if (cx > left && cx < right && cy > top && cy < bottom)
			{
				// Inside: the nearest edge.
				double dl = cx - left, dr = right - cx, dt = cy - top, db = bottom - cy;
				double min = Math.Min(Math.Min(dl, dr), Math.Min(dt, db));
				if (min == dl) cx = left;
				else if (min == dr) cx = right;
				else if (min == dt) cy = top;
				else cy = bottom;
			}
			double limit = MeasurementUnit.ConvertValue(distance, unitType);
			double dx = cx - x, dy = cy - y;
			if (dx * dx + dy * dy > limit * limit)
				return false;
			point = this.GetTransformedPoint(new Point2D(new MeasurementUnit(cx, unitType), new MeasurementUnit(cy, unitType)));
			return true;
		}

		/// <summary>
		/// Gets the area a pointer hits the element in, in page coordinates of the given unit,
		/// grown by half the line weight; <paramref name="fill"/> includes the interior.
		/// </summary>
		public virtual GraphicsPath GetHitTestArea(MeasurementUnitType unitType, MeasurementUnit lineWeight, bool fill)
		{
			Rectangle2D rect = this.UntransformedBounds;
			MeasurementUnit half = lineWeight / 2.0;
			Point2D[] corners = new Point2D[]
			{
				new Point2D(rect.Left - half, rect.Top - half),
				new Point2D(rect.Right + half, rect.Top - half),
				new Point2D(rect.Right + half, rect.Bottom + half),
				new Point2D(rect.Left - half, rect.Bottom + half)
			};
			PointF[] points = new PointF[corners.Length];
			for (int i = 0; i < corners.Length; i++)
				points[i] = CoordinateConverter.ContainerToPage(this, this.GetTransformedPoint(corners[i])).ToPointF(unitType);
			GraphicsPath path = new GraphicsPath();
			path.AddPolygon(points);
			return path;
		}

		#endregion
	}
}
