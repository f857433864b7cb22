/*
 * Provides the shared base for process flow diagram elements: a 2D element that adds a
 * block-drawing flag, a left/right direction, caption text and an attached picture.
 * SerializeObjectInfo and DeserializeObjectInfo handle these fields in the same fixed order, and
 * the picture is read back only from archives newer than 1.0.0.2. Property setters follow one
 * pattern: raise the changing event, store the value, Invalidate, then raise the changed event.
 * Each invalidation reaches OnInvalidated, which calls the virtual PositionConnectionPoints hook
 * so subclasses can re-place their connectors. DrawShape draws the base shape and then, when an
 * image is set, overlays the picture stretched to the element's bounds.
 */
using System;
using System.ComponentModel;
using IxdaLio.CycadDOM;
using IxdaLio.Serialization;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;

namespace CycadProcessPFDLibrary
{
	public class PFDLibBase : Custom2DElement
	{
		/// <summary>
		/// When true, DrawAsABlock fills and outlines the bounding rectangle with Text centred
		/// inside, and PositionConnectionPointsDrawAsABlock moves Inlet/Outlet to the side
		/// midpoints; when false both methods do nothing.
		/// </summary>
		private bool	drawAsBlock;
        /// <summary>
        /// Picks which side Inlet and Outlet take in block mode; it is archived as an Int32, so the
        /// enum's numeric values must stay stable for stored files to read back correctly.
        /// </summary>
        private eDirectionLR pDirectionLR = eDirectionLR.LeftToRight;
        private string text = "";

        /// <summary>
        /// Created by the field initializer for every constructor, so a new element, or one read
        /// from an archive too old to hold a picture, still has an empty picture for DrawShape and
        /// Image to use.
        /// </summary>
        private ElementPicture elementPic = new ElementPicture();

        public PFDLibBase()
		{
		}
		/// <summary>
		/// Used when loading from an archive; the fields are then filled by DeserializeObjectInfo.
		/// </summary>
		protected PFDLibBase(StructuredDeserializationArchive archive) : base (archive)
		{
		}

		[Description("Serializes the object info part for the element.")]
		protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
		{
			base.SerializeObjectInfo (archive);

            // The version is written before the fields, and the order of the four writes below
            // must match the reads in DeserializeObjectInfo exactly.
            archive.WriteVersion((byte)1, (byte)0, (byte)0, 3);
			archive.Write(drawAsBlock);
            archive.Write((Int32)pDirectionLR);
            archive.Write(text);
            archive.WriteObject(elementPic);
        }

        [Description("Deserializes the object info part for the element.")]
		protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
		{
			base.DeserializeObjectInfo (archive);

            const int currentVersion = 3;
            const int version2 = 2;
			int file_version = archive.ReadVersion (1, 0, 0, (byte)currentVersion);

			this.drawAsBlock = archive.ReadBoolean();
            this.pDirectionLR = (eDirectionLR)archive.ReadInt32();
            this.text = archive.ReadString();

            if (file_version > DottedVersion.BuildVersion((byte)1, (byte)0, (byte)0, (byte)version2))
            {
                this.elementPic = archive.ReadObject() as ElementPicture;
            }
        }

        protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		{
            base.CloneInternals(shallowCopy, resetNontransferableData);

            // Only a PFDLibBase copy has these fields, so any other target is left as the base
            // class made it.
            if (!(shallowCopy is PFDLibBase))
                return;

			(shallowCopy as PFDLibBase).drawAsBlock = this.drawAsBlock;
            (shallowCopy as PFDLibBase).pDirectionLR = this.pDirectionLR;
            (shallowCopy as PFDLibBase).text = this.text;
            // The picture is cloned rather than shared, so editing the copy's picture does not
            // change the original's; the other three fields are a bool, an enum and an immutable
            // string.
            if (this.elementPic != null)
                (shallowCopy as PFDLibBase).elementPic = (ElementPicture)this.elementPic.Clone();
		}

        protected override void DrawShape(IRenderEngine engine)
        {
            base.DrawShape(engine);

            // Nothing is overlaid until an image is assigned through Image.
            if (ElePicture.Image != null)
            {
                DrawImage(engine);
            }
        }

        protected void DrawImage(IRenderEngine engine)
        {
            double width = 1.0;
            double height = 1.0;

            // The picture is sized in inches to the element's bounding rectangle, so it stretches
            // to fill the element: a 2 by 1 inch element gives a 2 by 1 inch picture.
            width = BoundingRectangle.Width.Inch / (1.0);
            height = BoundingRectangle.Height.Inch / (1.0);

            ElePicture.Size = new IxdaLio.CycadDOM.Geometry2D.Size2D(new IxdaLio.CycadDOM.Measurement.MeasurementUnit(width,
                IxdaLio.CycadDOM.Measurement.MeasurementUnitType.Length),
                new IxdaLio.CycadDOM.Measurement.MeasurementUnit(height,
                    IxdaLio.CycadDOM.Measurement.MeasurementUnitType.Length));


            // The element's own location and angle are copied, so the picture moves and rotates
            // with the element.
            Point2D point = new Point2D();
            point = Location;
            ElePicture.Location = point;
            ElePicture.Angle = Angle;



            using (new Style())
            {
                Style.CopyValue(ElePicture.Style);
                // Before the picture is rendered, its outline weight is set to half a pixel.
                ElePicture.Style.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.5, MeasurementUnitType.Pixel));
                ElePicture.Render(engine);
            }
        }

        /// <summary>
        /// Read-only; the picture object is replaced only by deserialization or cloning.
        /// </summary>
        public ElementPicture ElePicture
        {
            get
            {
                return elementPic;
            }
        }

        [Category("Appearance")]
        [Description("Text description that is drawn when the unit is drawn as a block.")]
        [InvalidateOnChanged(true)]
        [DorvoTec.CycadElement]
        public string Text
        {
            get
            {
                return this.text;
            }
            set
            {
                // Events and Invalidate run only on a real change, so assigning the same text
                // redraws nothing.
                if (this.text != value)
                {
                    RaisePropertyChangingEvent("Text", false);
                    this.text = value;
                    Invalidate();
                    RaisePropertyChangedEvent("Text", false);
                }
            }
        }

        [Category("Appearance")]
		[Description("Draw the unit as a block. Used when the drawing type is a Block Flow Diagram")]
		[InvalidateOnChanged(true)]
        [DorvoTec.CycadElement]
        public bool DrawAsBlock
		{
			get
			{
				return drawAsBlock;
			}
			set
			{
				// The events use the name "Draw As Block" and the overloads without the second
				// argument.
				if (drawAsBlock != value)
				{
					RaisePropertyChangingEvent("Draw As Block");
					drawAsBlock = value;
					Invalidate();
					RaisePropertyChangedEvent("Draw As Block");
				}
			}
		}

        [Category("Appearance")]
        [Description("Draw the unit as a block. Used when the drawing type is a Block Flow Diagram")]
        [InvalidateOnChanged(true)]
        [DorvoTec.CycadElement]
        public ImageDescriptor Image
        {
            get
            {
                return ElePicture.Image;
            }
            set
            {
                // The value is stored straight into the picture, and DrawShape reads it from there
                // on the next draw.
                if (ElePicture.Image != value)
                {
                    ElePicture.Image = value;
                }
            }
        }

        [Category("Appearance")]
        [Description("Visibility")]
        [InvalidateOnChanged(true)]
        [DorvoTec.CycadElement]
        public new bool Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                // Hides the inherited member so the extra attributes apply, and wraps its setter
                // in the shared event and Invalidate pattern.
                if (base.Visible != value)
                {
                    RaisePropertyChangingEvent("Visible", false);
                    base.Visible = value;
                    Invalidate();
                    RaisePropertyChangedEvent("Visible", false);
                }
            }
        }

        [Category("Appearance")]
        [Description("Style")]
        [InvalidateOnChanged(true)]
        [DorvoTec.CycadElement]
        public new Style Style
        {
            get
            {
                return base.Style;
            }
            set
            {
                if (Style != value)
                {
                    // Unlike the other properties here, Style passes true as the second event
                    // argument.
                    RaisePropertyChangingEvent("Style", true);
                    base.Style = value;
                    Invalidate();
                    RaisePropertyChangedEvent("Style", true);
                }
            }
        }

        [Category("Appearance")]
        [Description("Set the layer to which this drawing element belongs.")]
        [InvalidateOnChanged(true)]
        [DorvoTec.CycadElement]
        public new ElementLayerCollection Layers
        {
            // Read-only re-exposure of the base layers, so only the collection's contents can
            // change.
            get
            {
                return base.Layers;
            }
        }

        [Category("Appearance")]
        [Description("Size")]
        [InvalidateOnChanged(true)]
        [DorvoTec.CycadElement]
        public new Size2D Size
        {
            get
            {
                return base.Size;
            }
            set
            {
                // The events use the name "Element Size".
                if (base.Size != value)
                {
                    RaisePropertyChangingEvent("Element Size", false);
                    base.Size = value;
                    Invalidate();
                    RaisePropertyChangedEvent("Element Size", false);
                }
            }
        }

        [Category("Appearance")]
        [Description("Centre")]
        [InvalidateOnChanged(true)]
        [DorvoTec.CycadElement]
        public Point2D Centre
        {
            get
            {
                // Computed from the bounding rectangle on each read; no centre is stored.
                return BoundingRectangle.Center;
            }
        }

        [Category("Appearance")]
        [Description("Opacity")]
        [InvalidateOnChanged(true)]
        [DorvoTec.CycadElement]
        public new float Opacity
        {
            get
            {
                return base.Opacity;
            }
            set
            {
                if (base.Opacity != value)
                {
                    RaisePropertyChangingEvent("Opacity", false);
                    base.Opacity = value;
                    Invalidate();
                    RaisePropertyChangedEvent("Opacity", false);
                }
            }
        }

        [Category("Appearance")]
        [Description("Pinpoint")]
        [InvalidateOnChanged(true)]
        [DorvoTec.CycadElement]
        public new ElementPinPoint PinPoint
        {
            get
            {
                return base.PinPoint;
            }
            set
            {
                if (base.PinPoint != value)
                {
                    RaisePropertyChangingEvent("Pinpoint", false);
                    base.PinPoint = value;
                    Invalidate();
                    RaisePropertyChangedEvent("Pinpoint", false);
                }
            }
        }

        [Category("Appearance")]
        [Description("Change the direction of the unit, either left to right, or right to left")]
        [InvalidateOnChanged(true)]
        public eDirectionLR DirectionLR
        {
            get
            {
                return this.pDirectionLR;
            }
            set
            {
                // A change invalidates the element, which reruns PositionConnectionPoints so a
                // subclass can move its inlet and outlet to match.
                if (this.pDirectionLR != value)
                {
                    RaisePropertyChangingEvent("Direction LR");
                    this.pDirectionLR = value;
                    Invalidate();
                    RaisePropertyChangedEvent("Direction LR");
                }
            }
        }
        public void DrawAsABlock(IRenderEngine engine)
		{
			if (drawAsBlock == true)
			{
				// In block mode the rectangle is filled and outlined first, so the caption drawn
				// below lies on top.
				Rendering.FillGeometryPrimitive(engine,this.BoundingRectangle);
                Rendering.DrawGeometryPrimitive(engine, this.BoundingRectangle);

                IRenderGraphics g = engine.Graphics;
                Angle angle = new Angle(0.0, AngleUnitType.Degree);
                // The graphics state is saved here and restored after the text, so the rotation
                // set below does not affect later drawing.
                IRenderGraphicsState gstate = g.SaveState();
                TransformOperationQueue queue = new TransformOperationQueue();
                Point2D p = new Point2D();

                ParagraphText pt = new ParagraphText(this.Text, Rectangle2D.Empty);

                if (pt != null)
                {
                    Size2D sz = Rendering.MeasureString(engine, pt.Text);
                    Rectangle2D tagBounds = new Rectangle2D(this.BoundingRectangle.Center.X - sz.Width / 2, this.BoundingRectangle.Center.Y - sz.Height / 2, sz.Width, sz.Height);               //for align
                    pt.BoundingRectangle = this.BoundingRectangle;

                    p = pt.BoundingRectangle.Center;
                    // A zero-degree rotation about the text centre is queued and its composite
                    // matrix is put on the graphics.
                    queue.Enqueue(new TransformRotate(angle, p));
                    g.Transform = queue.GetCompositeMatrix(g.UnitType);

                    Point2D drawP = new Point2D();
                    drawP.X = pt.BoundingRectangle.Center.X;
                    drawP.Y = pt.BoundingRectangle.Center.Y;

                    // The centre goes through GetTransformedPoint, and a rectangle of the
                    // element's size is centred on the result so the caption lines up with the
                    // transformed element.
                    drawP = GetTransformedPoint(drawP);
                    tagBounds = new Rectangle2D(drawP.X - this.BoundingRectangle.Width / 2, drawP.Y - this.BoundingRectangle.Height / 2, this.BoundingRectangle.Width, this.BoundingRectangle.Height);
                    pt.BoundingRectangle = tagBounds;

                    // The text is converted from world to page coordinates before it is rendered
                    // filled.
                    CoordinateConverter.WorldToPage(this, pt).RenderFill(g);
                }
                g.RestoreState(gstate);
            }
		}
		public void PositionConnectionPointsDrawAsABlock()
		{
			if (drawAsBlock == true)
			{
                // Both parts subtract a value from itself, so the offset is (0,0) and each point
                // sits exactly on the chosen side midpoint.
                Point2D point = new Point2D((this.BoundingRectangle.Left - this.BoundingRectangle.Left), (this.BoundingRectangle.Top - this.BoundingRectangle.Top));
                // LeftToRight puts Inlet on the left and Outlet on the right, and RightToLeft
                // swaps them; any other value moves nothing. A missing Inlet or Outlet is skipped
                // by the Contains checks.
                if (this.pDirectionLR == eDirectionLR.LeftToRight)
                {
                    if (this.ConnectionPoints.Contains("Inlet"))
                    {
                        this.ConnectionPoints["Inlet"].PositionType = ElementPointPositionType.CentreLeft;
                        this.ConnectionPoints["Inlet"].Offset = (Point2DExtended)point;
                    }
                    if (this.ConnectionPoints.Contains("Outlet"))
                    {
                        this.ConnectionPoints["Outlet"].PositionType = ElementPointPositionType.CentreRight;
                        this.ConnectionPoints["Outlet"].Offset = (Point2DExtended)point;
                    }
                }
                else if (this.pDirectionLR == eDirectionLR.RightToLeft)
                {
                    if (this.ConnectionPoints.Contains("Inlet"))
                    {
                        this.ConnectionPoints["Inlet"].PositionType = ElementPointPositionType.CentreRight;
                        this.ConnectionPoints["Inlet"].Offset = (Point2DExtended)point;
                    }
                    if (this.ConnectionPoints.Contains("Outlet"))
                    {
                        this.ConnectionPoints["Outlet"].PositionType = ElementPointPositionType.CentreLeft;
                        this.ConnectionPoints["Outlet"].Offset = (Point2DExtended)point;
                    }
                }
            }
		}

        protected override void OnInvalidated(EventArgs e)
        {
            base.OnInvalidated(e);
            // Runs after the base handler on every invalidation, so each property change above
            // leads to a connection point update.
            PositionConnectionPoints();
        }

        /// <summary>
        /// Empty by default; subclasses override it to place their connection points.
        /// </summary>
        protected virtual void PositionConnectionPoints()
        {
        }

	}
}
