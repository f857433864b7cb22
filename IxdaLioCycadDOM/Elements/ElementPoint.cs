namespace IxdaLio.CycadDOM
{
	#region Using Directives

	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using IxdaLio.CycadDOM.Geometry2D;
	using IxdaLio.CycadDOM.Measurement;
	using IxdaLio.Serialization;

	#endregion

	/// <summary>
	/// A point of an element that the user can see and drag: a connection point, a plug point, a
	/// control point, the pin point, a resize handle or a rotation point. Its location is given
	/// by its owner: either through the owner's element point callbacks, or as an anchor on the
	/// owner's untransformed rectangle (<see cref="PositionType"/>) plus an <see cref="Offset"/>,
	/// mapped through the owner's rotation and flip. Locations are in the owner's container
	/// coordinates.
	/// </summary>
	[Serializable]
	public abstract class ElementPoint : Element
	{
		#region Fields

		private Element owner;
		private ElementPointPositionType positionType = ElementPointPositionType.Center;
		private IPoint2DExtended offset = Point2DExtended.Empty;
		private bool locked;
		private ElementPointShapeType shapeType = ElementPointShapeType.Rectangle;
		private ElementPointShapeSize shapeSize = ElementPointShapeSize.Medium;
		private Color fillColor = Color.White;
		private Color outlineColor = Color.Black;
		[NonSerialized]
		internal bool isProxy;

		#endregion

		#region Constructors

		/// <summary>
		/// Creates a point at the given anchor of its owner.
		/// </summary>
		protected ElementPoint(ElementPointPositionType positionType)
			: base()
		{
			this.positionType = positionType;
		}

		/// <summary>
		/// Creates a point at the given anchor of its owner plus an offset.
		/// </summary>
		protected ElementPoint(ElementPointPositionType positionType, IPoint2DExtended offset)
			: base()
		{
			this.positionType = positionType;
			this.offset = offset ?? Point2DExtended.Empty;
		}

		/// <summary>
		/// Creates a point that is about to be read from an archive.
		/// </summary>
		protected ElementPoint(StructuredDeserializationArchive archive)
			: base(archive)
		{
		}

		/// <summary>
		/// A point has no pin point of its own.
		/// </summary>
		protected override ElementPinPoint CreatePinPoint()
		{
			return null;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the element the point belongs to.
		/// </summary>
		[Browsable(false)]
		public Element Owner
		{
			get { return this.owner; }
			set { this.owner = value; }
		}

		/// <summary>
		/// Gets the page of the owner.
		/// </summary>
		[Browsable(false)]
		public override Page Page
		{
			get { return this.owner == null ? base.Page : this.owner.Page; }
		}

		/// <summary>
		/// Gets or sets the anchor of the point on its owner.
		/// </summary>
		[Category("Layout")]
		[Description("The anchor of the point on its owner.")]
		public ElementPointPositionType PositionType
		{
			get { return this.positionType; }
			set
			{
				if (this.positionType != value)
				{
					this.positionType = value;
					this.InvalidateOwner();
				}
			}
		}

		/// <summary>
		/// Gets or sets the offset of the point from its anchor (lengths, or fractions of the
		/// owner's width and height in relative units).
		/// </summary>
		[Category("Layout")]
		[Description("The offset of the point from its anchor.")]
		public IPoint2DExtended Offset
		{
			get { return this.offset; }
			set
			{
				IPoint2DExtended old = this.offset;
				this.offset = value ?? Point2DExtended.Empty;
				// Compared by value: the same coordinates set again (also made as another type)
				// are no change.
				if (old.X != this.offset.X || old.Y != this.offset.Y)
					this.InvalidateOwner();
			}
		}

		/// <summary>
		/// Gets or sets whether the point may not be dragged.
		/// </summary>
		[Category("Behavior")]
		[Description("Whether the point may not be dragged.")]
		public bool Locked
		{
			get { return this.locked; }
			set { this.locked = value; }
		}

		/// <summary>
		/// Gets or sets the marker drawn for the point.
		/// </summary>
		[Category("Appearance")]
		public new ElementPointShapeType ShapeType
		{
			get { return this.shapeType; }
			set { this.shapeType = value; }
		}

		/// <summary>
		/// Gets or sets the size of the marker.
		/// </summary>
		[Category("Appearance")]
		public ElementPointShapeSize ShapeSize
		{
			get { return this.shapeSize; }
			set { this.shapeSize = value; }
		}

		/// <summary>
		/// Gets or sets the colour the marker is filled with.
		/// </summary>
		[Category("Appearance")]
		public Color FillColor
		{
			get { return this.fillColor; }
			set { this.fillColor = value; }
		}

		/// <summary>
		/// Gets or sets the colour of the marker's outline.
		/// </summary>
		[Category("Appearance")]
		public Color OutlineColor
		{
			get { return this.outlineColor; }
			set { this.outlineColor = value; }
		}

		/// <summary>
		/// Gets or sets the location of the point in the owner's container coordinates. Setting it
		/// changes the offset so the point lies there.
		/// </summary>
		[Browsable(false)]
		public override Point2D Location
		{
			get
			{
				if (this.owner == null)
					return Point2D.Empty;
				return this.owner.GetElementPointLocation(this);
			}
			set
			{
				if (this.owner == null)
					return;
				Point2D anchor = this.owner.GetInvertedPoint(CalculateLocationBasedOnPosition(this.owner, this.positionType));
				Point2D local = this.owner.GetInvertedPoint(value);
				this.Offset = new Point2DExtended(new Point2D(local.X - anchor.X, local.Y - anchor.Y));
			}
		}

		/// <summary>
		/// Gets the small square the marker fills, in the owner's container coordinates.
		/// </summary>
		[Browsable(false)]
		public override Rectangle2D Bounds
		{
			get
			{
				Point2D location = this.Location;
				MeasurementUnit size = this.GetMarkerSize(location.X.UnitType);
				return Rectangle2D.FromCenter(location, new Size2D(size, size));
			}
		}

		/// <summary>
		/// Gets the marker square (same as <see cref="Bounds"/>).
		/// </summary>
		[Browsable(false)]
		public Rectangle2D FrameRectangle
		{
			get { return this.Bounds; }
		}

		/// <summary>
		/// Gets whether dragging the point with Ctrl copies the owner.
		/// </summary>
		[Browsable(false)]
		public virtual bool CanCopyDuringDrag
		{
			get { return false; }
		}

		/// <summary>Gets the cursor over the point.</summary>
		[Browsable(false)]
		public virtual Cursor HoveredCursor
		{
			get { return Cursors.Hand; }
		}

		/// <summary>Gets the cursor while the point is pressed.</summary>
		[Browsable(false)]
		public virtual Cursor ClickedCursor
		{
			get { return Cursors.Hand; }
		}

		/// <summary>Gets the cursor while the point is dragged.</summary>
		[Browsable(false)]
		public virtual Cursor DraggedCursor
		{
			get { return Cursors.SizeAll; }
		}

		/// <summary>Gets the cursor while the point is dragged with Ctrl.</summary>
		[Browsable(false)]
		public virtual Cursor DraggedCopyCursor
		{
			get { return Cursors.SizeAll; }
		}

		#endregion

		#region Location

		/// <summary>
		/// Gets the location of an anchor of the element's untransformed rectangle, mapped through
		/// the element's rotation and flip (container coordinates).
		/// </summary>
		public static Point2D CalculateLocationBasedOnPosition(Element element, ElementPointPositionType positionType)
		{
			if (element == null)
				throw new ArgumentNullException("element");
			return element.GetTransformedPoint(element.GetPointAnchor(positionType));
		}

		/// <summary>
		/// Gets an anchor of a rectangle.
		/// </summary>
		internal static Point2D GetAnchor(Rectangle2D rect, ElementPointPositionType positionType)
		{
			MeasurementUnit left = rect.Left;
			MeasurementUnit top = rect.Top;
			MeasurementUnit centerX = rect.Left + rect.Width / 2.0;
			MeasurementUnit centerY = rect.Top + rect.Height / 2.0;
			MeasurementUnit right = rect.Left + rect.Width;
			MeasurementUnit bottom = rect.Top + rect.Height;
			switch (positionType)
			{
				case ElementPointPositionType.TopCenter: return new Point2D(centerX, top);
				case ElementPointPositionType.TopRight: return new Point2D(right, top);
				case ElementPointPositionType.FromRight: return new Point2D(right, top);
				case ElementPointPositionType.MiddleLeft: return new Point2D(left, centerY);
				case ElementPointPositionType.Center: return new Point2D(centerX, centerY);
				case ElementPointPositionType.MiddleRight: return new Point2D(right, centerY);
				case ElementPointPositionType.BottomLeft: return new Point2D(left, bottom);
				case ElementPointPositionType.RelativeToEleBottomLeftCorner: return new Point2D(left, bottom);
				case ElementPointPositionType.BottomCenter: return new Point2D(centerX, bottom);
				case ElementPointPositionType.BottomRight: return new Point2D(right, bottom);
				default: return new Point2D(left, top);
			}
		}

		/// <summary>
		/// Gets the offset as a vector in the rectangle's unit: lengths as they are, relative
		/// values as fractions (percentages as hundredths) of the rectangle's width and height,
		/// pixels at the screen resolution.
		/// </summary>
		internal static Size2D ResolveOffset(IPoint2DExtended offset, Rectangle2D rect)
		{
			Point2D point = OffsetToPoint(offset);
			MeasurementUnitType unitType = rect.Width.UnitType;
			return new Size2D(ResolveLength(point.X, rect.Width, rect.Height, true, unitType),
				ResolveLength(point.Y, rect.Width, rect.Height, false, unitType));
		}

		private static MeasurementUnit ResolveLength(MeasurementUnit value, MeasurementUnit width, MeasurementUnit height, bool horizontal, MeasurementUnitType unitType)
		{
			switch (MeasurementUnit.GetUnitKind(value.UnitType))
			{
				case MeasurementUnitKind.Relative:
					double fraction = value.Value;
					switch (value.UnitType)
					{
						case MeasurementUnitType.Percentage:
						case MeasurementUnitType.Percent:
						case MeasurementUnitType.MeasurementUnit_Percent:
						case MeasurementUnitType.PercentOfBoundingRectangle:
						case MeasurementUnitType.PercentageOfPageWidth:
							fraction /= 100.0;
							break;
					}
					if (value.UnitType == MeasurementUnitType.WidthPercentage)
						return width * fraction;
					if (value.UnitType == MeasurementUnitType.HeightPercentage)
						return height * fraction;
					return (horizontal ? width : height) * fraction;
				case MeasurementUnitKind.Pixel:
					return (MeasurementUnit)UnitPixel.FromPixel(value.Value, unitType);
				default:
					return value;
			}
		}

		/// <summary>
		/// Gets the offset as a point (empty offsets give a zero point).
		/// </summary>
		internal static Point2D OffsetToPoint(IPoint2DExtended offset)
		{
			if (offset == null)
				return Point2D.Empty;
			return new Point2D(offset.X, offset.Y);
		}

		/// <summary>
		/// Gets the marker size (the shape size in pixels at the screen resolution, at 100 %).
		/// </summary>
		internal MeasurementUnit GetMarkerSize(MeasurementUnitType unitType)
		{
			MeasurementUnit size = (MeasurementUnit)UnitPixel.FromPixel((int)this.shapeSize, unitType);
			Page page = this.Page;
			if (page != null)
				size = page.PageToWorld(size);
			return size;
		}

		private void InvalidateOwner()
		{
			// A proxy (a stand-alone point drawn as a hint) leaves its owner as it is.
			if (this.owner != null && !this.isProxy)
				this.owner.Invalidate();
		}

		#endregion

		#region Visibility

		/// <summary>
		/// Shows or hides the point.
		/// </summary>
		public void SetVisibility(bool visible)
		{
			this.Visible = visible;
		}

		#endregion

		#region Interactive move

		/// <summary>
		/// Starts dragging the point.
		/// </summary>
		public void StartInteractiveMove()
		{
			if (this.owner != null)
				this.owner.Invalidate();
		}

		/// <summary>
		/// Gets whether the point may be dragged by the offset (container coordinates); with
		/// <paramref name="allowAdjustingOffset"/> the owner may shorten the offset.
		/// </summary>
		public bool CanMove(ref Size2D offset, bool allowAdjustingOffset)
		{
			if (this.owner == null || this.locked)
				return false;
			return this.owner.CanMoveElementPoint(this, ref offset, allowAdjustingOffset);
		}

		/// <summary>
		/// Drags the point by the offset (container coordinates), as far as the owner allows.
		/// </summary>
		public void Move(Size2D offset)
		{
			if (this.owner == null || this.locked)
				return;
			Size2D allowed = offset;
			if (!this.owner.CanMoveElementPoint(this, ref allowed, true))
				return;
			this.owner.MoveElementPoint(this, allowed);
		}

		/// <summary>
		/// Moves the point by the offset (container coordinates).
		/// </summary>
		public override void Move(MeasurementUnit dx, MeasurementUnit dy)
		{
			this.Move(new Size2D(dx, dy));
		}

		/// <summary>
		/// Ends dragging the point.
		/// </summary>
		public void EndInteractiveMove()
		{
			if (this.owner != null)
				this.owner.OnElementPointMoveCompleted(this);
		}

		#endregion

		#region Drawing

		/// <summary>
		/// Gets the area (page coordinates) the drag of the point by the offset (container
		/// coordinates) draws on: the area of the owner's points moved by the offset.
		/// </summary>
		public Rectangle2D GetToolBoundingRectangle(Rectangle2D area, Size2D offset)
		{
			return new Rectangle2D(area.Location + CoordinateConverter.ContainerToPage(this.owner ?? this, offset), area.Size);
		}

		/// <summary>
		/// Draws the point's marker (page coordinates) where a drag by the offset (container
		/// coordinates) takes it.
		/// </summary>
		public void DrawTool(IRenderEngine engine, Size2D offset)
		{
			Point2D location = CoordinateConverter.ContainerToPage(this.owner ?? this, this.Location + offset);
			Rectangle2D rect = Rectangle2D.FromCenter(location, CoordinateConverter.ContainerToPage(this.owner ?? this, this.Bounds.Size));
			ElementPointMarker.Draw(engine, rect, this.shapeType, this.fillColor, this.outlineColor);
		}

		/// <summary>
		/// Draws the point's marker at its location.
		/// </summary>
		public override void Render(IRenderEngine engine)
		{
			if (engine == null || !this.Visible || this.owner == null)
				return;
			ElementPointMarker.Draw(engine, this.Bounds, this.shapeType, this.fillColor, this.outlineColor);
		}

		#endregion

		#region Cloning and serialization

		/// <summary>
		/// Copies the anchor, offset and marker of the point.
		/// </summary>
		protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		{
			base.CloneInternals(shallowCopy, resetNontransferableData);
			ElementPoint copy = shallowCopy as ElementPoint;
			if (copy == null)
				return;
			copy.positionType = this.positionType;
			copy.offset = this.offset;
			copy.locked = this.locked;
			copy.shapeType = this.shapeType;
			copy.shapeSize = this.shapeSize;
			copy.fillColor = this.fillColor;
			copy.outlineColor = this.outlineColor;
			copy.owner = resetNontransferableData ? null : this.owner;
		}

		/// <summary>
		/// Writes the point's anchor, offset and marker (the owner is not written).
		/// </summary>
		protected void SerializePoint(StructuredSerializationArchive archive)
		{
			archive.WriteVersion(1, 0, 0, 0);
			archive.Write(this.Name);
			archive.Write((int)this.positionType);
			archive.WriteObject(OffsetToPoint(this.offset));
			archive.Write(this.locked);
			archive.Write(this.Visible);
			archive.Write((int)this.shapeType);
			archive.Write((int)this.shapeSize);
			archive.Write(this.fillColor);
			archive.Write(this.outlineColor);
		}

		/// <summary>
		/// Reads what <see cref="SerializePoint"/> wrote.
		/// </summary>
		protected void DeserializePoint(StructuredDeserializationArchive archive)
		{
			archive.ReadVersion(1, 0, 0, 0);
			this.SuspendEvents();
			try
			{
				this.Name = archive.ReadString();
				this.positionType = (ElementPointPositionType)archive.ReadInt32();
				this.offset = new Point2DExtended((Point2D)archive.ReadObject());
				this.locked = archive.ReadBoolean();
				this.Visible = archive.ReadBoolean();
				this.shapeType = (ElementPointShapeType)archive.ReadInt32();
				this.shapeSize = (ElementPointShapeSize)archive.ReadInt32();
				this.fillColor = archive.ReadColor();
				this.outlineColor = archive.ReadColor();
			}
			finally
			{
				this.ResumeEvents();
			}
		}

		#endregion
	}
}
