namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System;
	using System.ComponentModel;
	using IxdaLio.CycadDOM.Geometry2D;
	using IxdaLio.CycadDOM.Measurement;
	using IxdaLio.Serialization;

	#endregion

	/// <summary>
	/// The frame of an element: its untransformed rectangle.
	/// </summary>
	public sealed class ElementFrame
	{
		private Rectangle2D frameRectangle;

		internal ElementFrame(Rectangle2D frameRectangle)
		{
			this.frameRectangle = frameRectangle;
		}

		/// <summary>
		/// Gets the untransformed rectangle of the element.
		/// </summary>
		public Rectangle2D FrameRectangle
		{
			get { return this.frameRectangle; }
		}
	}

	/// <summary>
	/// A two-dimensional element: a bounding rectangle (before rotation) that the element draws
	/// itself in, a rotation angle about its pin point, and horizontal and vertical flips. Every
	/// change of the rectangle goes through <see cref="RaiseSizePositionChangingEvent"/> and
	/// <see cref="RaiseSizePositionChangedEvent"/>, so the element can place its points again and
	/// the connectors glued to it follow.
	/// </summary>
	[Serializable]
	public abstract class Custom2DElement : Element
	{
		#region Fields

		private Rectangle2D boundingRectangle;
		private Angle angle;
		private bool flipHorizontal;
		private bool flipVertical;
		[NonSerialized]
		private int sizePositionDepth;
		[NonSerialized]
		private bool inSizePositionChanged;

		#endregion

		#region Events

		/// <summary>Occurs before the size or position changes.</summary>
		public event EventHandler SizePositionChanging;

		/// <summary>Occurs after the size or position changed.</summary>
		public event EventHandler SizePositionChanged;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates an element of the default size at the origin.
		/// </summary>
		protected Custom2DElement()
			: base()
		{
		}

		/// <summary>
		/// Creates an element that is about to be read from an archive.
		/// </summary>
		protected Custom2DElement(StructuredDeserializationArchive archive)
			: base(archive)
		{
		}

		/// <summary>
		/// Sets the default rectangle, no rotation, no flips. The default size is 96 pixels square
		/// (an inch on the screen); elements see by its pixel unit that they have not been given a
		/// size yet and take their own in OnSizePositionChanged.
		/// </summary>
		protected override void InitializeToDefaultValues()
		{
			base.InitializeToDefaultValues();
			this.boundingRectangle = new Rectangle2D(new MeasurementUnit(0.0, MeasurementUnitType.Inch), new MeasurementUnit(0.0, MeasurementUnitType.Inch),
				new MeasurementUnit(96.0, MeasurementUnitType.Pixel), new MeasurementUnit(96.0, MeasurementUnitType.Pixel));
			this.angle = new Angle(0.0, AngleUnitType.Degree);
			this.flipHorizontal = false;
			this.flipVertical = false;
		}

		/// <summary>
		/// Adds a connection point in the middle of each edge that connectors glue to from either
		/// end (for a connector drawn from inside one shape to inside another).
		/// </summary>
		protected void AddEdgeConnectionPoints()
		{
			foreach (ElementPointPositionType position in new ElementPointPositionType[] { ElementPointPositionType.TopCenter,
				ElementPointPositionType.MiddleRight, ElementPointPositionType.BottomCenter, ElementPointPositionType.MiddleLeft })
				this.ConnectionPoints.Add(new ConnectionPoint(ConnectionPointType.InputOutput, position));
		}

		#endregion

		#region Geometry properties

		/// <summary>
		/// Makes a change of the element's geometry: announces the property change (recorded for
		/// undo) and the size or position change around it.
		/// </summary>
		protected void ChangeGeometry(string propertyName, Action change)
		{
			this.RaisePropertyChangingEvent(propertyName, true);
			this.RaiseSizePositionChangingEvent();
			change();
			this.RaiseSizePositionChangedEvent();
			this.RaisePropertyChangedEvent(propertyName, true);
		}

		/// <summary>
		/// Gets or sets the rectangle the element is drawn in, before its rotation and flips
		/// (world coordinates of its page).
		/// </summary>
		[Browsable(false)]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true)]
		public Rectangle2D BoundingRectangle
		{
			get { return this.boundingRectangle; }
			set
			{
				if (this.boundingRectangle == value)
					return;
				this.ChangeGeometry("BoundingRectangle", () => this.boundingRectangle = value);
			}
		}

		/// <summary>
		/// Gets or sets the size of the bounding rectangle (the top-left corner stays).
		/// </summary>
		[Category("Layout")]
		[Description("Size")]
		public virtual Size2D Size
		{
			get { return this.boundingRectangle.Size; }
			set { this.BoundingRectangle = new Rectangle2D(this.boundingRectangle.Location, value); }
		}

		/// <summary>
		/// Gets or sets the location of the pin point (the centre of the bounding rectangle
		/// unless the pin is moved); setting it moves the element.
		/// </summary>
		[Category("Layout")]
		[Description("Location")]
		public override Point2D Location
		{
			get { return this.GetPivot(); }
			set { base.Location = value; }
		}

		/// <summary>
		/// Gets or sets the width of the bounding rectangle.
		/// </summary>
		[Browsable(false)]
		public MeasurementUnit Width
		{
			get { return this.boundingRectangle.Width; }
			set { this.Size = new Size2D(value, this.boundingRectangle.Height); }
		}

		/// <summary>
		/// Gets or sets the height of the bounding rectangle.
		/// </summary>
		[Browsable(false)]
		public MeasurementUnit Height
		{
			get { return this.boundingRectangle.Height; }
			set { this.Size = new Size2D(this.boundingRectangle.Width, value); }
		}

		/// <summary>
		/// Gets or sets the rotation of the element about its pin point (clockwise).
		/// </summary>
		[Category("Layout")]
		[Description("The rotation of the element about its pin point.")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true)]
		public Angle Angle
		{
			get { return this.angle; }
			set
			{
				if (this.angle == value)
					return;
				this.ChangeGeometry("Angle", () => this.angle = value);
			}
		}

		/// <summary>
		/// Gets or sets whether the element is mirrored left to right about its pin point.
		/// </summary>
		[Category("Layout")]
		[Description("Whether the element is mirrored left to right.")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true)]
		public bool FlipHorizontal
		{
			get { return this.flipHorizontal; }
			set
			{
				if (this.flipHorizontal == value)
					return;
				this.ChangeGeometry("FlipHorizontal", () => this.flipHorizontal = value);
			}
		}

		/// <summary>
		/// Gets or sets whether the element is mirrored top to bottom about its pin point.
		/// </summary>
		[Category("Layout")]
		[Description("Whether the element is mirrored top to bottom.")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true)]
		public bool FlipVertical
		{
			get { return this.flipVertical; }
			set
			{
				if (this.flipVertical == value)
					return;
				this.ChangeGeometry("FlipVertical", () => this.flipVertical = value);
			}
		}

		/// <summary>
		/// Gets the rectangle around the rotated and flipped element (container coordinates).
		/// </summary>
		[Browsable(false)]
		public override Rectangle2D Bounds
		{
			get
			{
				if (!this.IsTransformed)
					return this.boundingRectangle;
				Rectangle2D rect = this.boundingRectangle;
				return BoundsOf(new Point2D[]
				{
					this.GetTransformedPoint(new Point2D(rect.Left, rect.Top)),
					this.GetTransformedPoint(new Point2D(rect.Right, rect.Top)),
					this.GetTransformedPoint(new Point2D(rect.Right, rect.Bottom)),
					this.GetTransformedPoint(new Point2D(rect.Left, rect.Bottom))
				});
			}
		}

		/// <summary>
		/// Gets the bounding rectangle before rotation and flips.
		/// </summary>
		[Browsable(false)]
		public override Rectangle2D UntransformedBounds
		{
			get { return this.boundingRectangle; }
		}

		/// <summary>
		/// Gets the frame drawn around the element (its untransformed rectangle).
		/// </summary>
		protected virtual Rectangle2D FrameRectangle
		{
			get { return this.boundingRectangle; }
		}

		/// <summary>
		/// Gets the frame of the element.
		/// </summary>
		protected ElementFrame Frame
		{
			get { return new ElementFrame(this.FrameRectangle); }
		}

		/// <summary>
		/// Gets whether the element is rotated or flipped.
		/// </summary>
		[Browsable(false)]
		public bool IsTransformed
		{
			get { return this.angle.Degree % 360.0 != 0.0 || this.flipHorizontal || this.flipVertical; }
		}

		/// <summary>
		/// Gets the rectangle of points (container coordinates).
		/// </summary>
		internal static Rectangle2D BoundsOf(Point2D[] points)
		{
			MeasurementUnitType unitType = points[0].X.UnitType;
			double left = double.MaxValue, top = double.MaxValue, right = double.MinValue, bottom = double.MinValue;
			foreach (Point2D point in points)
			{
				double x = MeasurementUnit.ConvertValue(point.X, unitType);
				double y = MeasurementUnit.ConvertValue(point.Y, unitType);
				left = Math.Min(left, x);
				top = Math.Min(top, y);
				right = Math.Max(right, x);
				bottom = Math.Max(bottom, y);
			}
			return new Rectangle2D(left, top, right - left, bottom - top, unitType);
		}

		#endregion

		#region Transform

		/// <summary>
		/// Gets the point the element rotates and flips about, in local coordinates.
		/// </summary>
		protected Point2D GetPivot()
		{
			ElementPinPoint pin = this.PinPoint;
			Rectangle2D rect = this.boundingRectangle;
			if (pin == null)
				return rect.Center;
			Point2D anchor = ElementPoint.GetAnchor(rect, pin.PositionType);
			Size2D offset = ElementPoint.ResolveOffset(pin.Offset, rect);
			return new Point2D(anchor.X + offset.Width, anchor.Y + offset.Height);
		}

		/// <summary>
		/// Maps a local point to the container: flipped and rotated about the pin point.
		/// </summary>
		public override Point2D GetTransformedPoint(Point2D point)
		{
			if (!this.IsTransformed)
				return point;
			Point2D pivot = this.GetPivot();
			MeasurementUnitType unitType = point.X.UnitType;
			double px = MeasurementUnit.ConvertValue(pivot.X, unitType);
			double py = MeasurementUnit.ConvertValue(pivot.Y, unitType);
			double x = MeasurementUnit.ConvertValue(point.X, unitType) - px;
			double y = MeasurementUnit.ConvertValue(point.Y, unitType) - py;
			this.ApplyLinear(ref x, ref y, false);
			return new Point2D(new MeasurementUnit(x + px, unitType), new MeasurementUnit(y + py, unitType));
		}

		/// <summary>
		/// Maps a container point to local coordinates: rotated back and unflipped.
		/// </summary>
		public override Point2D GetInvertedPoint(Point2D point)
		{
			if (!this.IsTransformed)
				return point;
			Point2D pivot = this.GetPivot();
			MeasurementUnitType unitType = point.X.UnitType;
			double px = MeasurementUnit.ConvertValue(pivot.X, unitType);
			double py = MeasurementUnit.ConvertValue(pivot.Y, unitType);
			double x = MeasurementUnit.ConvertValue(point.X, unitType) - px;
			double y = MeasurementUnit.ConvertValue(point.Y, unitType) - py;
			this.ApplyLinear(ref x, ref y, true);
			return new Point2D(new MeasurementUnit(x + px, unitType), new MeasurementUnit(y + py, unitType));
		}

		/// <summary>
		/// Maps a local vector to the container.
		/// </summary>
		public override Size2D GetTransformedVector(Size2D vector)
		{
			if (!this.IsTransformed)
				return vector;
			MeasurementUnitType unitType = vector.Width.UnitType;
			double x = MeasurementUnit.ConvertValue(vector.Width, unitType);
			double y = MeasurementUnit.ConvertValue(vector.Height, unitType);
			this.ApplyLinear(ref x, ref y, false);
			return new Size2D(new MeasurementUnit(x, unitType), new MeasurementUnit(y, unitType));
		}

		/// <summary>
		/// Maps a container vector to local coordinates.
		/// </summary>
		public override Size2D GetInvertedVector(Size2D vector)
		{
			if (!this.IsTransformed)
				return vector;
			MeasurementUnitType unitType = vector.Width.UnitType;
			double x = MeasurementUnit.ConvertValue(vector.Width, unitType);
			double y = MeasurementUnit.ConvertValue(vector.Height, unitType);
			this.ApplyLinear(ref x, ref y, true);
			return new Size2D(new MeasurementUnit(x, unitType), new MeasurementUnit(y, unitType));
		}

		/// <summary>
		/// Applies the flips then the rotation (or the inverse) to a vector.
		/// </summary>
		private void ApplyLinear(ref double x, ref double y, bool inverse)
		{
			double radians = this.angle.Radian;
			double cos = Math.Cos(radians);
			double sin = Math.Sin(radians);
			if (!inverse)
			{
				if (this.flipHorizontal) x = -x;
				if (this.flipVertical) y = -y;
				double rx = x * cos - y * sin;
				double ry = x * sin + y * cos;
				x = rx;
				y = ry;
			}
			else
			{
				double rx = x * cos + y * sin;
				double ry = -x * sin + y * cos;
				x = rx;
				y = ry;
				if (this.flipHorizontal) x = -x;
				if (this.flipVertical) y = -y;
			}
		}

		/// <summary>
		/// Maps a local shape to the container. Unrotated elements give the shape itself; a
		/// rotated rectangle becomes the polygon of its corners.
		/// </summary>
		public override IGeometryPrimitive GetTransformedGeometryPrimitive(IGeometryPrimitive primitive)
		{
			if (!this.IsTransformed || primitive == null)
				return primitive;
			return GeometryTransform.Transform(primitive, this.GetTransformedPoint);
		}

		/// <summary>
		/// Maps a container shape to local coordinates.
		/// </summary>
		public override IGeometryPrimitive GetInvertedGeometryPrimitive(IGeometryPrimitive primitive)
		{
			if (!this.IsTransformed || primitive == null)
				return primitive;
			return GeometryTransform.Transform(primitive, this.GetInvertedPoint);
		}

		#endregion

		#region Size and position changes

		/// <summary>
		/// Announces a coming change of size or position (nested calls are counted; the event is
		/// raised for the outermost).
		/// </summary>
		protected void RaiseSizePositionChangingEvent()
		{
			if (this.sizePositionDepth++ == 0 && !this.inSizePositionChanged)
				this.OnSizePositionChanging(EventArgs.Empty);
		}

		/// <summary>
		/// Announces a change of size or position: for the outermost change the element places
		/// its points again (<see cref="OnSizePositionChanged"/>), the glued connectors follow and
		/// the element is drawn again.
		/// </summary>
		protected void RaiseSizePositionChangedEvent()
		{
			if (this.sizePositionDepth > 0)
				this.sizePositionDepth--;
			if (this.sizePositionDepth > 0)
				return;
			if (this.inSizePositionChanged)
			{
				this.Invalidate();
				return;
			}
			this.inSizePositionChanged = true;
			try
			{
				this.OnSizePositionChanged(EventArgs.Empty);
			}
			finally
			{
				this.inSizePositionChanged = false;
			}
			if (!this.Deserializing)
				this.UpdateGluedPlugPoints();
			this.Invalidate();
		}

		/// <summary>
		/// An element still at the default size (in pixels, never sized) takes its own size as it
		/// enters a document: the size and position change is raised once, before the body of a
		/// subclass's OnAddToDiagram runs. It follows from the recorded add, so it is not recorded.
		/// </summary>
		protected override void OnAddToDiagram(Document document)
		{
			base.OnAddToDiagram(document);
			if (this.Deserializing || this.boundingRectangle.Size.GetUnitType() != MeasurementUnitType.Pixel)
				return;
			BaseObject.BeginUnrecordedChanges();
			try
			{
				this.RaiseSizePositionChangingEvent();
				this.RaiseSizePositionChangedEvent();
			}
			finally
			{
				BaseObject.EndUnrecordedChanges();
			}
		}

		/// <summary>
		/// Raises <see cref="SizePositionChanging"/>.
		/// </summary>
		protected virtual void OnSizePositionChanging(EventArgs e)
		{
			if (this.SizePositionChanging != null)
				this.SizePositionChanging(this, e);
		}

		/// <summary>
		/// Raises <see cref="SizePositionChanged"/>; elements place their points again here.
		/// </summary>
		protected virtual void OnSizePositionChanged(EventArgs e)
		{
			if (this.SizePositionChanged != null)
				this.SizePositionChanged(this, e);
		}

		/// <summary>
		/// Moves the element by the offset (container coordinates).
		/// </summary>
		public override void Move(MeasurementUnit dx, MeasurementUnit dy)
		{
			Rectangle2D rect = this.boundingRectangle;
			rect.Offset(new Size2D(dx, dy));
			this.BoundingRectangle = rect;
		}

		/// <summary>
		/// Scales the bounding rectangle about its top-left corner.
		/// </summary>
		public void Scale(float scaleX, float scaleY)
		{
			Rectangle2D rect = this.boundingRectangle;
			this.BoundingRectangle = new Rectangle2D(rect.Location, new Size2D(rect.Width * scaleX, rect.Height * scaleY));
		}

		/// <summary>
		/// Scales the bounding rectangle about a point (container coordinates).
		/// </summary>
		public virtual void Scale(float scaleX, float scaleY, Point2D center)
		{
			Rectangle2D rect = this.boundingRectangle;
			rect.Scale(scaleX, scaleY, this.GetInvertedPoint(center));
			this.BoundingRectangle = Rectangle2D.NormalizeRectangle(rect);
		}

		/// <summary>
		/// Rotates the element by the angle about its pin point.
		/// </summary>
		public virtual void Rotate(Angle delta)
		{
			this.Angle = new Angle(NormalizeDegrees(this.angle.Degree + delta.Degree), AngleUnitType.Degree);
		}

		private static double NormalizeDegrees(double degrees)
		{
			degrees %= 360.0;
			if (degrees < 0)
				degrees += 360.0;
			return degrees;
		}

		/// <summary>
		/// Resizes by dragging a handle: the handle's sides follow the drag (in local
		/// coordinates), the opposite sides stay.
		/// </summary>
		protected override void ResizeByHandle(ResizeHandle handle, Size2D offset)
		{
			Size2D local = this.GetInvertedVector(offset);
			Rectangle2D rect = this.boundingRectangle;
			MeasurementUnit left = rect.Left, top = rect.Top, right = rect.Right, bottom = rect.Bottom;
			switch (handle.PositionType)
			{
				case ElementPointPositionType.TopLeft: left += local.Width; top += local.Height; break;
				case ElementPointPositionType.TopCenter: top += local.Height; break;
				case ElementPointPositionType.TopRight: right += local.Width; top += local.Height; break;
				case ElementPointPositionType.MiddleRight: right += local.Width; break;
				case ElementPointPositionType.BottomRight: right += local.Width; bottom += local.Height; break;
				case ElementPointPositionType.BottomCenter: bottom += local.Height; break;
				case ElementPointPositionType.BottomLeft: left += local.Width; bottom += local.Height; break;
				case ElementPointPositionType.MiddleLeft: left += local.Width; break;
			}
			this.BoundingRectangle = Rectangle2D.NormalizeRectangle(Rectangle2D.FromLTRB(left, top, right, bottom));
		}

		/// <summary>
		/// Rotates by dragging a rotation handle: by the angle the drag turns the handle about the
		/// pin point.
		/// </summary>
		protected override void RotateByHandle(RotationPoint handle, Size2D offset)
		{
			Point2D pivot = this.GetTransformedPoint(this.GetPivot());
			Point2D from = handle.Location;
			MeasurementUnitType unitType = pivot.X.UnitType;
			double fx = MeasurementUnit.ConvertValue(from.X, unitType) - MeasurementUnit.ConvertValue(pivot.X, unitType);
			double fy = MeasurementUnit.ConvertValue(from.Y, unitType) - MeasurementUnit.ConvertValue(pivot.Y, unitType);
			double tx = fx + MeasurementUnit.ConvertValue(offset.Width, unitType);
			double ty = fy + MeasurementUnit.ConvertValue(offset.Height, unitType);
			double delta = (Math.Atan2(ty, tx) - Math.Atan2(fy, fx)) * 180.0 / Math.PI;
			this.Rotate(new Angle(delta, AngleUnitType.Degree));
		}

		#endregion

		#region Drawing helpers

		/// <summary>Draws a line (local coordinates).</summary>
		protected static void DrawLine(IRenderEngine engine, Point2D pt1, Point2D pt2)
		{
			Rendering.DrawLine(engine, pt1, pt2);
		}

		/// <summary>Draws the outline of a shape (local coordinates).</summary>
		protected static void DrawGeometryPrimitive(IRenderEngine engine, IGeometryPrimitive primitive)
		{
			Rendering.DrawGeometryPrimitive(engine, primitive);
		}

		/// <summary>Fills a shape (local coordinates).</summary>
		protected static void FillGeometryPrimitive(IRenderEngine engine, IGeometryPrimitive primitive)
		{
			Rendering.FillGeometryPrimitive(engine, primitive);
		}

		/// <summary>Draws an elliptic arc (local coordinates, degrees clockwise).</summary>
		protected static void DrawArc(IRenderEngine engine, Rectangle2D rect, float startAngle, float sweepAngle)
		{
			Rendering.DrawArc(engine, rect, startAngle, sweepAngle);
		}

		/// <summary>Measures a single-line text.</summary>
		protected static Size2D MeasureString(IRenderEngine engine, string text)
		{
			return Rendering.MeasureString(engine, text);
		}

		#endregion

		#region Cloning and serialization

		/// <summary>
		/// Copies the rectangle, rotation and flips.
		/// </summary>
		protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		{
			base.CloneInternals(shallowCopy, resetNontransferableData);
			Custom2DElement copy = shallowCopy as Custom2DElement;
			if (copy == null)
				return;
			copy.boundingRectangle = this.boundingRectangle;
			copy.angle = this.angle;
			copy.flipHorizontal = this.flipHorizontal;
			copy.flipVertical = this.flipVertical;
		}

		/// <summary>
		/// Writes the rectangle, rotation and flips.
		/// </summary>
		protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
		{
			base.SerializeObjectInfo(archive);
			archive.WriteVersion(1, 0, 0, 0);
			archive.WriteObject(this.boundingRectangle);
			archive.WriteObject(this.angle);
			archive.Write(this.flipHorizontal);
			archive.Write(this.flipVertical);
		}

		/// <summary>
		/// Reads what <see cref="SerializeObjectInfo"/> wrote.
		/// </summary>
		protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
		{
			base.DeserializeObjectInfo(archive);
			archive.ReadVersion(1, 0, 0, 0);
			this.boundingRectangle = (Rectangle2D)archive.ReadObject();
			this.angle = (Angle)archive.ReadObject();
			this.flipHorizontal = archive.ReadBoolean();
			this.flipVertical = archive.ReadBoolean();
		}

		#endregion
	}
}
