/*
 * Defines a process flow diagram element base that draws an equipment tag label beside its shape,
 * two small value objects holding the tag and description settings, and property-grid converters
 * for those objects. Public properties on PFDLibTagBase forward to the two value objects.
 * DrawShape draws the body first and then calls DrawTagText, which builds the label text, measures
 * it and places it with TagRect relative to PinPoint and BoundingRectangle. It then renders the
 * label as an ElementRectangle kept in eleRectTag, which TagRectangle exposes. Serialization
 * writes the base data, a version and the three objects in a fixed order, and deserialization must
 * read them back in that same order.
 */
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.Serialization;
using DorvoTec;
using System;
using System.ComponentModel;
using System.Drawing;

namespace CycadProcessPFDLibrary
{
    /// <summary>
    /// Element base that adds an equipment tag, with optional description, drawn outside the shape
    /// at one of eight positions around its bounding box.
    /// </summary>
    public class PFDLibTagBase : PFDLibBase
    {
        /// <summary>
        /// Holds the tag text, where it sits, its border shape, spacing and border weight; every
        /// tag-related property and drawing step reads from this object.
        /// </summary>
        private EquipmentTagAndPosition equipmentTagAndPosition = new EquipmentTagAndPosition();

        /// <summary>
        /// Last tag text seen by HasEqTagTextChanged, kept so that method can report a change only
        /// once.
        /// </summary>
        private string equipmentTag = "";

        private EquipmentDescriptionAndType equipmentDescriptionAndType = new EquipmentDescriptionAndType();

        /// <summary>
        /// Box of the most recently drawn tag; DrawTagText replaces it each time it draws text, and
        /// it is serialized so the last box survives a save and load.
        /// </summary>
        private ElementRectangle eleRectTag = new ElementRectangle();

        protected Rectangle2D tagRect;

        [Description("Default Constructor.")]
        public PFDLibTagBase()
            : base()
        {
        }

        [Description("Constructor.")]
        protected PFDLibTagBase(StructuredDeserializationArchive archive)
           : base(archive)
        {
        }

        [Description("Serializes the object info part for the element.")]
        protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
        {
            // Do base object first
            base.SerializeObjectInfo(archive);

            // The write order here must match the read order in DeserializeObjectInfo, because the
            // reader reads objects by position, not by name.
            archive.WriteVersion(1, 0, 0, 3);
            // For each item add:
            archive.WriteObject(equipmentTagAndPosition);
            // Written after the tag object; readers of every version expect the description
            // second.
            archive.WriteObject(equipmentDescriptionAndType);
            // The tag box was added in a later format; readers check the version before reading
            // it.
            archive.WriteObject(eleRectTag);
        }

        [Description("Deserializes the object info part for the element.")]
        protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
        {
            // Do base class
            base.DeserializeObjectInfo(archive);

            // Returns the version stored in the archive, so the checks below can skip fields that
            // older data lacks.
            int readVersion = archive.ReadVersion(1, 0, 0, 3);

            // The "as" casts give null rather than throwing if the archive holds an object of
            // another type at this position.
            equipmentTagAndPosition = archive.ReadObject() as EquipmentTagAndPosition;
            equipmentDescriptionAndType = archive.ReadObject() as EquipmentDescriptionAndType;
            if (readVersion > DottedVersion.BuildVersion(1, 0, 0, 2))
            {
                eleRectTag = archive.ReadObject() as ElementRectangle;
            }
        }

        /// <summary>
        /// Gives the copy its own tag and description objects so that editing the copy's tag does
        /// not change the source element.
        /// </summary>
        protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
        {
            base.CloneInternals(shallowCopy, resetNontransferableData);
            // The base may pass a copy of another type; nothing specific to this class can be
            // copied into it then.
            if (!(shallowCopy is PFDLibTagBase))
                return;

            (shallowCopy as PFDLibTagBase).equipmentTagAndPosition = (EquipmentTagAndPosition)this.equipmentTagAndPosition.Clone();
            (shallowCopy as PFDLibTagBase).equipmentDescriptionAndType = (EquipmentDescriptionAndType)this.equipmentDescriptionAndType.Clone();
            (shallowCopy as PFDLibTagBase).eleRectTag = this.eleRectTag;
        }

        /// <summary>
        /// Box from the last DrawTagText call that drew text, or from deserialization; it is not
        /// recalculated when read.
        /// </summary>
        public ElementRectangle TagRectangle
        {
            get
            {
                return this.eleRectTag;
            }
        }

        /// <summary>
        /// Reads and writes the tag text straight through to the tag object; the setter calls
        /// neither Invalidate nor any change event.
        /// </summary>
        public string EquipmentTag
        {
            get
            {
                return this.equipmentTagAndPosition.EquipmentTag;
            }
            set
            {
                this.equipmentTagAndPosition.EquipmentTag = value;
            }
        }

        /// <summary>
        /// Position of Equipment Tag
        /// </summary>
        public eEquipmentTagPosition Position
        {
            get
            {
                return this.equipmentTagAndPosition.Position;
            }
            set
            {
                this.equipmentTagAndPosition.Position = value;
            }
        }

        /// <summary>
        /// Invalidates only when the text actually changes, so assigning the same value does not
        /// cause a redraw.
        /// </summary>
        public string EquipmentDescription
        {
            get
            {
                return this.equipmentDescriptionAndType.EquipmentDescription;
            }
            set
            {
                if (this.equipmentDescriptionAndType.EquipmentDescription != value)
                {
                    this.equipmentDescriptionAndType.EquipmentDescription = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Same rule as EquipmentDescription: an unchanged value skips Invalidate.
        /// </summary>
        public string EquipmentType
        {
            get
            {
                return this.equipmentDescriptionAndType.EquipmentType;
            }
            set
            {
                if (this.equipmentDescriptionAndType.EquipmentType != value)
                {
                    this.equipmentDescriptionAndType.EquipmentType = value;
                    Invalidate();
                }
            }
        }

        [Category("Process Unit")]
        [Description("The equipment number or tag.")]
        [CycadElement]
        public EquipmentTagAndPosition EquipmentTagAndPosition
        {
            // The first line reads the tag and writes it back through EquipmentTag, leaving the
            // value as it was.
            get
            {
                EquipmentTag = equipmentTagAndPosition.EquipmentTag;
                return this.equipmentTagAndPosition;
            }
            // Keeps the caller's instance by reference and invalidates between the changing and
            // changed events, so listeners see the old object first and the new one after.
            set
            {
                RaisePropertyChangingEvent("EquipmentTag", false);
                this.equipmentTagAndPosition = value;
                Invalidate();
                RaisePropertyChangedEvent("EquipmentTag", false);
            }
        }

        [Category("Process Unit")]
        [Description("The equipment number or tag.")]
        [CycadElement]
        public EquipmentDescriptionAndType EquipmentDescriptionAndType
        {
            get
            {
                // Assigns the description to itself; the value is unchanged, so the
                // EquipmentDescription setter skips Invalidate, and reading this property while
                // drawing does not trigger another redraw.
                EquipmentDescription = equipmentDescriptionAndType.EquipmentDescription;
                return this.equipmentDescriptionAndType;
            }
            // Replaces the whole object by reference; later edits to the caller's instance
            // therefore show up on this element.
            set
            {
                RaisePropertyChangingEvent("EquipmentDescriptionAndType", false);
                this.equipmentDescriptionAndType = value;
                Invalidate();
                RaisePropertyChangedEvent("EquipmentDescriptionAndType", false);
            }
        }

        /// <summary>
        /// True when the tag text is non-empty; the tag must not be null here, because its Length
        /// is read.
        /// </summary>
        private Boolean HasEqTagText()
        {
            return equipmentTagAndPosition.EquipmentTag.Length > 0;
        }

        /// <summary>
        /// Reports a change once and then updates the cache, for example: cache "", tag "P-101"
        /// returns true and stores "P-101"; an immediate second call returns false.
        /// </summary>
        private Boolean HasEqTagTextChanged()
        {
            if (equipmentTagAndPosition.EquipmentTag != equipmentTag)
            {
                equipmentTag = equipmentTagAndPosition.EquipmentTag;
                return true;
            }
            return false;
        }

        /// <summary>
        /// The tag is drawn after the body in both branches, so the label is painted over the shape
        /// rather than under it.
        /// </summary>
        protected override void DrawShape(IRenderEngine engine)
        {
            if (DrawAsBlock)
            {
                DrawAsABlock(engine);
                DrawTagText(engine);
            }
            else
            {
                base.DrawShape(engine);
                DrawTagText(engine);
            }
        }

        /// <summary>
        /// Computes the label's top-left corner from the pin point, treated as the shape's centre,
        /// plus half the bounding size and the tag spacing. For example, with pin (100,50), bounds
        /// 40x20, text 30x10 and spacing 2, BottomCenter gives Y = 50+10+2 = 62 and X = 100-15 =
        /// 85. TopLeft gives Y = 50-(10+10+2) = 28 and X = 100-20-30-2 = 48. Y grows toward the
        /// Bottom positions.
        /// </summary>
        public Rectangle2D TagRect(Size2D textSize)
        {
            Rectangle2D rect = new Rectangle2D();
            MeasurementUnit measurement = equipmentTagAndPosition.TagSpacing;
            // Bottom positions start the text one spacing below the lower edge of the bounding
            // box.
            if (equipmentTagAndPosition.Position == eEquipmentTagPosition.BottomCenter)
            {
                rect.Y = PinPoint.Location.Y + (BoundingRectangle.Height / 2.0 + measurement);
                rect.X = PinPoint.Location.X - textSize.Width / 2.0;
            }
            else if (equipmentTagAndPosition.Position == eEquipmentTagPosition.BottomLeft)
            {
                rect.Y = PinPoint.Location.Y + (BoundingRectangle.Height / 2.0 + measurement);
                // Left positions end the text one spacing before the left edge, so the whole text
                // width is subtracted as well.
                rect.X = PinPoint.Location.X - BoundingRectangle.Width / 2.0 - textSize.Width - measurement;
            }
            else if (equipmentTagAndPosition.Position == eEquipmentTagPosition.BottomRight)
            {
                rect.Y = PinPoint.Location.Y + (BoundingRectangle.Height / 2.0 + measurement);
                rect.X = PinPoint.Location.X + BoundingRectangle.Width / 2.0 + measurement;
            }
            else if (equipmentTagAndPosition.Position == eEquipmentTagPosition.TopCenter)
            {
                // Top positions subtract the text height as well, so the text's bottom sits one
                // spacing above the box.
                rect.Y = PinPoint.Location.Y - (BoundingRectangle.Height / 2.0 + textSize.Height + measurement);
                rect.X = PinPoint.Location.X - textSize.Width / 2.0;
            }
            else if (equipmentTagAndPosition.Position == eEquipmentTagPosition.TopLeft)
            {
                rect.Y = PinPoint.Location.Y - (BoundingRectangle.Height / 2.0 + textSize.Height + measurement);
                rect.X = PinPoint.Location.X - BoundingRectangle.Width / 2.0 - textSize.Width - measurement;
            }
            else if (equipmentTagAndPosition.Position == eEquipmentTagPosition.TopRight)
            {
                rect.Y = PinPoint.Location.Y - (BoundingRectangle.Height / 2.0 + textSize.Height + measurement);
                rect.X = PinPoint.Location.X + BoundingRectangle.Width / 2.0 + measurement;
            }
            else if (equipmentTagAndPosition.Position == eEquipmentTagPosition.MiddleRight)
            {
                // Middle positions centre the text vertically on the pin point.
                rect.Y = PinPoint.Location.Y - textSize.Height / 2.0;
                rect.X = PinPoint.Location.X + BoundingRectangle.Width / 2.0 + measurement;
            }
            else if (equipmentTagAndPosition.Position == eEquipmentTagPosition.MiddleLeft)
            {
                rect.Y = PinPoint.Location.Y - textSize.Height / 2.0;
                rect.X = PinPoint.Location.X - BoundingRectangle.Width / 2.0 - textSize.Width - measurement;
            }
            // Size is always the measured text size; for None or any other unmatched position, X
            // and Y stay at the values of a new Rectangle2D.
            rect.Height = textSize.Height;
            rect.Width = textSize.Width;
            return rect;
        }

        /// <summary>
        /// Builds the label text, measures and positions it, and renders it as a bordered box,
        /// leaving the engine on the element's own style afterwards.
        /// </summary>
        public void DrawTagText(IRenderEngine engine)
        {
            // With an empty tag nothing is drawn, and eleRectTag keeps the box from the previous
            // drawing.
            if (HasEqTagText())
            {
                // Position None hides the label; eleRectTag is not updated in this case either.
                if (equipmentTagAndPosition.Position == eEquipmentTagPosition.None)
                    return;

                String tag = equipmentTagAndPosition.EquipmentTag;
                String tagText1 = "";
                // When enabled, the description goes on a second line, separated by CRLF, inside
                // the same box.
                if (EquipmentDescriptionAndType.AddDescriptionToTag)
                {
                    tagText1 = tag + "\r\n" + EquipmentDescriptionAndType.EquipmentDescription;
                }
                else
                {
                    tagText1 = tag;
                }

                // The temporary style is disposed when this block ends, so it is used only for
                // this label.
                using (Style textBoxStyle = new Style())
                {
                    // Starts from a copy of the element's style, then forces a white fill, centred
                    // text and the tag's border weight.
                    this.Style.CopyValue(textBoxStyle);
                    textBoxStyle.FillProperties.Color = Color.White;
                    textBoxStyle.TextProperties.HorizontalAlignment = System.Drawing.StringAlignment.Center;
                    textBoxStyle.TextProperties.VerticalAlignment = VerticalAlignment.Middle;

                    textBoxStyle.OutlineProperties.Weight = new LineWeight(equipmentTagAndPosition.LineWeight);
                    // The label style is applied to the engine before the string is measured and
                    // the box is rendered.
                    engine.Graphics.SetStyle(textBoxStyle);

                    Size2D textSize = Rendering.MeasureString(engine, tagText1);
                    // Widens short, tall text: 12 high by 20 wide (12 > 10) becomes 40 wide, while
                    // 12 by 30 (12 > 15 is false) stays 30, which leaves room around short tags.
                    if (textSize.Height > textSize.Width / 2.0)
                    {
                        textSize.Width = textSize.Width * 2;
                    }

                    Rectangle2D TextBox = TagRect(textSize);

                    // A new box is made on every draw, replacing the previous one that
                    // TagRectangle returned.
                    this.eleRectTag = new ElementRectangle(TextBox);
                    this.eleRectTag.Text = tagText1;
                    this.eleRectTag.Style.TextProperties.Font = new Font(this.Style.TextProperties.Font.Name, this.Style.TextProperties.Font.Size, this.Style.TextProperties.Font.Style);
                    // None hides the outline with a transparent colour, Rectangle uses square
                    // corners, and RoundedRectangle rounds the corners; the last two use the tag
                    // weight and the element's outline colour.
                    if (equipmentTagAndPosition.BorderShape == eEquipmentTagBorder.None)
                    {
                        this.eleRectTag.Style.OutlineProperties.Color = Color.Transparent;
                    }
                    else if (equipmentTagAndPosition.BorderShape == eEquipmentTagBorder.Rectangle)
                    {
                        this.eleRectTag.Style.OutlineProperties.Rounding = new MeasurementUnitExtended(new MeasurementUnit(0.0, MeasurementUnitType.Pixel));
                        this.eleRectTag.Style.OutlineProperties.Weight = new LineWeight(equipmentTagAndPosition.LineWeight);
                        this.eleRectTag.Style.OutlineProperties.Color = Style.OutlineProperties.Color;
                    }
                    else if (equipmentTagAndPosition.BorderShape == eEquipmentTagBorder.RoundedRectangle)
                    {
                        // Rounding is half the height of the tag line alone, ignoring any
                        // description line, converted from world units to pixels; a 16 px high tag
                        // gets a rounding of 8, which gives a single line semicircular ends.
                        Size2D ContentHeight = Rendering.MeasureString(engine, tag);
                        double halfHeight1 = MeasurementUnit.ConvertValue(ContentHeight.Height.Value, MeasurementUnitType.World, MeasurementUnitType.Pixel) / 2.0;
                        this.eleRectTag.Style.OutlineProperties.Rounding = new MeasurementUnitExtended(new MeasurementUnit(halfHeight1, MeasurementUnitType.Pixel));
                        this.eleRectTag.Style.OutlineProperties.Weight = new LineWeight(equipmentTagAndPosition.LineWeight);
                        this.eleRectTag.Style.OutlineProperties.Color = Style.OutlineProperties.Color;
                    }

                    this.eleRectTag.Render(engine);
                    // Restores the element's own style so anything drawn after the label is not
                    // drawn in the white label style.
                    engine.Graphics.SetStyle(this.Style);
                }
                return;
            }
        }

        /// <summary>
        /// Draws the tag under a rotation about its centre, then the description centred below it,
        /// saving the graphics state first and restoring it at the end.
        /// </summary>
        private void RotateTag(IRenderEngine engine, String tagText1, Rectangle2D TextBox, Rectangle2D TextBox1)
        {
            using (Style textBoxStyle = new Style())
            {
                // Set attributes
                textBoxStyle.OutlineProperties.Weight = LineWeight.Thin;
                textBoxStyle.TextProperties.HorizontalAlignment = StringAlignment.Center;
                textBoxStyle.TextProperties.VerticalAlignment = VerticalAlignment.Middle;
                // The font is disposed when this block ends, after every use of it below.
                using (Font f = new Font(Style.TextProperties.Font.Name, Style.TextProperties.Font.Size, Style.TextProperties.Font.Style))
                {
                    textBoxStyle.TextProperties.Font = f;
                    engine.Graphics.SetStyle(textBoxStyle);
                    IRenderGraphics graphics = engine.Graphics;

                    ParagraphText text = new ParagraphText("", Rectangle2D.Empty);
                    text.Text = equipmentTagAndPosition.EquipmentTag;

                    Size2D textSize = Rendering.MeasureString(engine, text.Text);
                    // Uses the same placement rules as DrawTagText, but with the unadjusted text
                    // size, so short tags are not widened here.
                    Rectangle2D rect = TagRect(textSize);
                    rect.Width = textSize.Width;
                    rect.Height = textSize.Height;
                    text.BoundingRectangle = rect;
                    Angle rotateAngle = new Angle(0.0, AngleUnitType.Degree);
                    Point2D centerPoint;
                    centerPoint = new Point2D();
                    // The state saved here is restored at the end, which undoes the transform set
                    // below so later drawing is not rotated.
                    IRenderGraphicsState state = graphics.SaveState();
                    TransformOperationQueue operations = new TransformOperationQueue();

                    if (text != null)
                    {
                        // The rotation centre is converted to page coordinates, since the
                        // transform is applied on the page.
                        centerPoint = CoordinateConverter.WorldToPage(this, text.BoundingRectangle.Center);
                    }

                    if (text == null)
                        return;

                    // Do The Rotation
                    operations.Enqueue(new TransformRotate(rotateAngle, centerPoint));
                    // Builds the transform matrix in the unit type the graphics object currently
                    // uses.
                    graphics.Transform = operations.GetCompositeMatrix(graphics.UnitType);

                    // Display the text box while we are at it
                    graphics.OutlineProperties.Weight = new LineWeight(equipmentTagAndPosition.LineWeight);

                    // None draws the text with no border; Rectangle draws the box and then the
                    // text; RoundedRectangle draws a white rounded box and then the text over it.
                    if (equipmentTagAndPosition.BorderShape == eEquipmentTagBorder.None)
                    {
                        CoordinateConverter.WorldToPage(this, text).RenderFill(graphics);
                    }
                    else if (equipmentTagAndPosition.BorderShape == eEquipmentTagBorder.Rectangle)
                    {
                        Rendering.DrawGeometryPrimitive(engine, rect);
                        Rendering.DrawGeometryPrimitive(engine, text);
                    }
                    else if (equipmentTagAndPosition.BorderShape == eEquipmentTagBorder.RoundedRectangle)
                    {
                        // The rounded box is 10% wider than the text box (50 becomes 55), is moved
                        // up by a twentieth of TextBox's height (20 gives -1) and has a rounding
                        // of half that height (10).
                        ElementRectangle rec = new ElementRectangle(rect);
                        rec.Width = rec.Width * 1.10;
                        Point2D ptTemp;
                        ptTemp = new Point2D();
                        ptTemp = rec.Location;
                        ptTemp.Offset(new Point2D()
                        {
                            X = (base.BoundingRectangle.Right - base.BoundingRectangle.Left) * 0d,
                            Y = -TextBox.Height / 20d
                        });
                        rec.Location = ptTemp;
                        rec.Style.OutlineProperties.Weight = new LineWeight(equipmentTagAndPosition.LineWeight);
                        rec.Style.OutlineProperties.Rounding = (MeasurementUnitExtended)(TextBox.Height / 2.0);
                        rec.Style.FillProperties.Color = Color.White;
                        rec.Style.FillProperties.EndColor = Color.White;
                        rec.Render(engine);

                        CoordinateConverter.WorldToPage(this, text).RenderFill(graphics);
                    }

                    // The description sits directly under the tag box and is centred on it: for a
                    // box at Y 62, height 10 and centre X 100, a 40-wide description lands at (80,
                    // 72).
                    Size2D DescSize = Rendering.MeasureString(engine, equipmentDescriptionAndType.EquipmentDescription);
                    Rectangle2D DescRect = new Rectangle2D(rect.Location, DescSize);
                    DescRect.Y = rect.Y + rect.Height;
                    DescRect.X = rect.Center.X - DescSize.Width / 2.0;
                    ElementParagraphText eleTxt = new ElementParagraphText(equipmentDescriptionAndType.EquipmentDescription, DescRect);
                    eleTxt.Style.TextProperties.HorizontalAlignment = StringAlignment.Center;
                    eleTxt.Render(engine);

                    // Restore the graphics state
                    graphics.RestoreState(state);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Tag settings shown as an expandable property in the property grid and converted to and from
    /// "tag, Position" text.
    /// </summary>
    [TypeConverter(typeof(EquipmentTagConverter))]

    public class EquipmentTagAndPosition : System.ICloneable, IxdaLio.Serialization.IInlineSerialization
    {
        [Editor(typeof(IxdaLio.CycadDOM.Design.MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string EquipmentTag
        {
            get
            {
                return equipmentTag;
            }
            set
            {
                equipmentTag = value;
            }
        }

        public eEquipmentTagPosition Position
        {
            get { return position; }
            set { position = value; }
        }

        public eEquipmentTagBorder BorderShape
        {
            get { return borderShape; }
            set { borderShape = value; }
        }

        public IxdaLio.CycadDOM.Measurement.MeasurementUnit TagSpacing
        {
            get { return tagSpacing; }
            set { tagSpacing = value; }
        }

        public IxdaLio.CycadDOM.Measurement.MeasurementUnit LineWeight
        {
            get { return borderLineWeight; }
            set { borderLineWeight = value; }
        }

        private String equipmentTag = "";
        /// <summary>
        /// New tags default to below the shape, centred, with a square border.
        /// </summary>
        private eEquipmentTagPosition position = eEquipmentTagPosition.BottomCenter;
        private eEquipmentTagBorder borderShape = eEquipmentTagBorder.Rectangle;
        /// <summary>
        /// The default spacing is 0.1 pixel and the default border weight is 0.3 points.
        /// </summary>
        private IxdaLio.CycadDOM.Measurement.MeasurementUnit tagSpacing = new IxdaLio.CycadDOM.Measurement.MeasurementUnit(0.1, IxdaLio.CycadDOM.Measurement.MeasurementUnitType.Pixel);
        private IxdaLio.CycadDOM.Measurement.MeasurementUnit borderLineWeight = new IxdaLio.CycadDOM.Measurement.MeasurementUnit(0.3, IxdaLio.CycadDOM.Measurement.MeasurementUnitType.PointSize);

        /// <summary>
        /// Set on default construction and not written by Serialize; Clone copies it, so a clone
        /// has the same ObjectId.
        /// </summary>
        private System.Guid objectId;

        public EquipmentTagAndPosition()
        {
            objectId = System.Guid.NewGuid();
        }

        [Browsable(false)]
        public System.Guid ObjectId
        {
            get { return objectId; }
        }

        protected EquipmentTagAndPosition(IxdaLio.Serialization.StructuredDeserializationArchive archive)
        {
        }

        /// <summary>
        /// Writes the tag, position, border, spacing with its unit, and the border weight value, in
        /// the order Deserialize reads them.
        /// </summary>
        public void Serialize(IxdaLio.Serialization.StructuredSerializationArchive archive)
        {
            archive.WriteVersion(2, 0, 0, 4);
            archive.Write(this.equipmentTag);
            archive.Write((int)position);
            archive.Write((int)borderShape);
            archive.Write(tagSpacing.Value);
            archive.Write((int)tagSpacing.UnitType);
            archive.Write(borderLineWeight.Value);
        }

        public void Deserialize(IxdaLio.Serialization.StructuredDeserializationArchive archive)
        {
            // Enum values are written as ints and read back through a short cast before being
            // turned into the enum.
            Int32 version = archive.ReadVersion(2, 0, 0, 4);
            this.equipmentTag = archive.ReadString();
            position = (eEquipmentTagPosition)(short)archive.ReadInt32();
            borderShape = (eEquipmentTagBorder)(short)archive.ReadInt32();
            if (version > IxdaLio.Serialization.DottedVersion.BuildVersion(2, 0, 0, 3))
            {
                double tagSpacing = archive.ReadDouble();
                IxdaLio.CycadDOM.Measurement.MeasurementUnitType unitType = (IxdaLio.CycadDOM.Measurement.MeasurementUnitType)archive.ReadInt32();
                this.tagSpacing = new IxdaLio.CycadDOM.Measurement.MeasurementUnit(tagSpacing, unitType);
                double lineWeight = archive.ReadDouble();
                // Only the line weight value is stored, so it always comes back in points,
                // whatever unit it had before saving.
                this.borderLineWeight = new IxdaLio.CycadDOM.Measurement.MeasurementUnit(lineWeight, IxdaLio.CycadDOM.Measurement.MeasurementUnitType.PointSize);
            }
        }

        bool deserializing;

        [Browsable(false)]
        public bool Deserializing
        {
            get { return deserializing; }
            set { deserializing = value; }
        }

        // ICloneable implementation
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }

    /// <summary>
    /// Lets the property grid parse and show the tag object as text while keeping it expandable.
    /// </summary>
    internal class EquipmentTagConverter : System.ComponentModel.ExpandableObjectConverter
    {
        public override bool CanConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Type sourceType)
        {
            // Strings are accepted here; ConvertFrom rejects those without a comma.
            if (sourceType == typeof(System.String))
            {
                return true;
            }

            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            // to convert from a string to an EquipmentTagAndPosition
            if (value is System.String)
            {
                try
                {
                    System.String s = (System.String)value;

                    // Splits at the first comma only, so the tag itself cannot contain a comma but
                    // the position part may.
                    int idx = s.IndexOf(',');

                    if (idx != -1)
                    {
                        System.String tag = s.Substring(0, idx);

                        // Takes everything after the comma: for "A,B", idx is 1 and length is
                        // 3-1-1 = 1, giving "B"; a trailing comma gives an empty position.
                        int length = s.Length - 1 - idx;
                        System.String position = s.Substring(idx + 1, length);

                        // The result is a new object, so the border, spacing and weight return to
                        // their defaults whatever the edited object had.
                        EquipmentTagAndPosition eqTag = new EquipmentTagAndPosition();
                        eqTag.EquipmentTag = tag.Trim();

                        // Names are matched exactly and with case after trimming; an unknown name,
                        // or None, leaves the default BottomCenter.
                        if (position.Trim() == "TopLeft")
                        {
                            eqTag.Position = eEquipmentTagPosition.TopLeft;
                        }
                        else if (position.Trim() == "TopLeft")
                        {
                            eqTag.Position = eEquipmentTagPosition.TopLeft;
                        }
                        else if (position.Trim() == "TopCenter")
                        {
                            eqTag.Position = eEquipmentTagPosition.TopCenter;
                        }
                        else if (position.Trim() == "TopRight")
                        {
                            eqTag.Position = eEquipmentTagPosition.TopRight;
                        }
                        else if (position.Trim() == "BottomCenter")
                        {
                            eqTag.Position = eEquipmentTagPosition.BottomCenter;
                        }
                        else if (position.Trim() == "BottomLeft")
                        {
                            eqTag.Position = eEquipmentTagPosition.BottomLeft;
                        }
                        else if (position.Trim() == "BottomRight")
                        {
                            eqTag.Position = eEquipmentTagPosition.BottomRight;
                        }
                        else if (position.Trim() == "MiddleLeft")
                        {
                            eqTag.Position = eEquipmentTagPosition.MiddleLeft;
                        }
                        else if (position.Trim() == "MiddleRight")
                        {
                            eqTag.Position = eEquipmentTagPosition.MiddleRight;
                        }

                        // "P-101, TopRight" gives tag "P-101" and position TopRight.
                        return eqTag;
                    }
                }
                catch
                {
                }

                // Reached when there is no comma or when parsing threw; the caught exception is
                // dropped and this one is thrown instead.
                throw new System.ArgumentException(
                                        "Cannot convert '" + (System.String)value + "' to type EquipmentTag");
            }
            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// Produces "tag, Position" using the enum name; "P-101, TopRight" parses back to the same
        /// tag and position.
        /// </summary>
        public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, System.Type destinationType)
        {
            if (destinationType == typeof(System.String) && value is EquipmentTagAndPosition)
            {
                EquipmentTagAndPosition tag = (EquipmentTagAndPosition)value;

                return tag.EquipmentTag.ToString() + ", " + tag.Position.ToString();
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>
    /// Description, equipment type and the flag that appends the description to the tag label,
    /// edited in the grid as "description, type".
    /// </summary>
    [TypeConverter(typeof(EquipmentDescriptionConverter))]

    public class EquipmentDescriptionAndType : System.ICloneable, IxdaLio.Serialization.IInlineSerialization
    {

        [Editor(typeof(IxdaLio.CycadDOM.Design.MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string EquipmentDescription
        {
            get
            {
                return equipmentDescription;
            }
            set
            {
                equipmentDescription = value;
            }
        }

        public string EquipmentType
        {
            get { return equipmentType; }
            set { equipmentType = value; }
        }

        public bool AddDescriptionToTag
        {
            get { return addDescriptionToTag; }
            set { addDescriptionToTag = value; }
        }

        private String equipmentDescription = "";
        private String equipmentType = "";
        /// <summary>
        /// False by default, so the label shows only the tag until it is turned on.
        /// </summary>
        private bool addDescriptionToTag;

        private System.Guid objectId;

        public EquipmentDescriptionAndType()
        {
            objectId = System.Guid.NewGuid();
        }

        [Browsable(false)]
        public System.Guid ObjectId
        {
            get { return objectId; }
        }

        protected EquipmentDescriptionAndType(IxdaLio.Serialization.StructuredDeserializationArchive archive)
        {
        }

        /// <summary>
        /// Writes the fields in the order Deserialize reads them; all three are written at every
        /// version.
        /// </summary>
        public void Serialize(IxdaLio.Serialization.StructuredSerializationArchive archive)
        {
            archive.WriteVersion(2, 0, 0, 2);
            archive.Write(this.equipmentDescription);
            archive.Write(this.equipmentType);
            archive.Write(this.addDescriptionToTag);
        }

        public void Deserialize(IxdaLio.Serialization.StructuredDeserializationArchive archive)
        {
            // The version is read to move past it in the archive but is not checked; all three
            // fields are always read.
            archive.ReadVersion(2, 0, 0, 2);
            this.equipmentDescription = archive.ReadString();
            this.equipmentType = archive.ReadString();
            this.addDescriptionToTag = archive.ReadBoolean();
        }

        bool deserializing;

        [Browsable(false)]
        public bool Deserializing
        {
            get { return deserializing; }
            set { deserializing = value; }
        }

        // ICloneable implementation
        public object Clone()
        {
            // Shallow copy, including ObjectId; the fields are strings and a bool, so changing the
            // copy does not affect this object.
            return this.MemberwiseClone();
        }
    }

    /// <summary>
    /// Property-grid converter for the description object, in the form "description, type".
    /// </summary>
    internal class EquipmentDescriptionConverter : System.ComponentModel.ExpandableObjectConverter
    {
        public override bool CanConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Type sourceType)
        {
            if (sourceType == typeof(System.String))
            {
                return true;
            }

            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            // to convert from a string to an EquipmentDescriptionAndType
            if (value is System.String)
            {
                try
                {
                    System.String s = (System.String)value;

                    // Splits at the first comma: the description cannot contain a comma, but the
                    // type may; "Feed pump, Centrifugal" gives "Feed pump" and "Centrifugal".
                    int idx = s.IndexOf(',');

                    if (idx != -1)
                    {
                        System.String des = s.Substring(0, idx);

                        int length = s.Length - 1 - idx;
                        System.String type = s.Substring(idx + 1, length);

                        // A new object is created, so AddDescriptionToTag goes back to false
                        // whenever the text is edited.
                        EquipmentDescriptionAndType eqdesc = new EquipmentDescriptionAndType();
                        eqdesc.EquipmentDescription = des.Trim();
                        eqdesc.EquipmentType = type.Trim();

                        return eqdesc;
                    }
                }
                catch
                {
                }

                // Reached when the text has no comma or parsing threw; any caught exception is
                // replaced by this one.
                throw new System.ArgumentException(
                                        "Cannot convert '" + (System.String)value + "' to type EquipmentDescriptionAndType");
            }
            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// Joins the description and type with ", ", which ConvertFrom splits again at the first
        /// comma.
        /// </summary>
        public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, System.Type destinationType)
        {
            if (destinationType == typeof(System.String) && value is EquipmentDescriptionAndType)
            {
                EquipmentDescriptionAndType eqdesc = (EquipmentDescriptionAndType)value;

                return eqdesc.EquipmentDescription.ToString() + ", " + eqdesc.EquipmentType.ToString();
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
