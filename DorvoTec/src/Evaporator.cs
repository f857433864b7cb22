/*
 * Models an evaporator as a diagram element. It keeps operating, vessel and energy-balance values
 * in properties that raise change events, draws itself either as a vessel outline (domed ends,
 * optional coil or jacket, boxed equipment tag) or as a filled block with centred text, and
 * exports its data to a versioned archive, an XML parameter list and spreadsheet rows. Connection
 * points are added in OnAddToDiagram and placed by PositionConnectionPoints, while heat-transfer
 * points are added, moved or removed whenever the vessel outline is drawn, according to
 * HeatTransfer.HeatTransferEquipment. The tag handle's location and its offset from the
 * bounding-box centre are shared state kept in step by MoveElementPointCallback, OnAddToDiagram,
 * OnSizePositionChanged, DeserializeObjectInfo and CloneInternals. SerializeObjectInfo and
 * DeserializeObjectInfo must handle the same fields in the same order.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Xml;
using System.Xml.Serialization;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Design;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Measurement;
using static IxdaLio.CycadDOM.Rendering;
using IxdaLio.Serialization;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

namespace DorvoTec
{
    /// <summary>
    /// This is a drawing element for an evaporator vessel that can also be drawn as a labelled
    /// block. It holds operating data and writes that data to the archive, XML and report sheets.
    /// </summary>
    [CustomElementType("Evaporator", "Dana", "Deprecated")]
    [Serializable]
    [CycadElement("Process Unit")]
    [Description("Evaporator")]
    [TypeConverter(typeof(CycadElementTypeConverter))]
    public class Evaporator : Custom2DElement, IProcessUnit, IReactor, IDesignPointContainer, IProcessUnitResults,
        IVolume, IEvaporationRate
    {
        private bool drawAsBlock;
        /// <summary>
        /// Reached only through ReactionSingle. It is neither written to the archive nor copied in
        /// CloneInternals, so it does not survive a save, load or copy.
        /// </summary>
        private Reaction reactionSingle;

        /// <summary>
        /// Used when loading from an archive. The parameterless constructor's body does not run
        /// here, so heatTransferPoints and designPoints start null, no outline weight is set and
        /// boilingPointRise keeps its fresh initialiser. Only the field initialisers apply until
        /// DeserializeObjectInfo overwrites the fields.
        /// </summary>
        [Description("Constructor.")]
        protected Evaporator(StructuredDeserializationArchive archive)
            : base(archive)
        {
        }

        /// <summary>
        /// Both names are fixed strings and hidden from the property grid, so every evaporator
        /// reports the same type name whatever its tag.
        /// </summary>
        [Browsable(false)]
        public override string FriendlyTypeName => "Evaporator";

        [Browsable(false)]
        public override string Description => "Evaporator";

        /// <summary>
        /// Hides the base Text so the grid can show it under Appearance with these attributes. The
        /// text is drawn only when DrawAsBlock is true, so in vessel mode a change only triggers a
        /// redraw.
        /// </summary>
        [Category("Appearance")]
        [Description("Text description that is drawn when the unit is drawn as a block.")]
        [Hookable]
        [Recordable]
        [InvalidateOnChanged]
        [MergableProperty(false)]
        [CycadElement]
        public new string Text
        {
            get => base.Text;
            set
            {
                // An equal value raises no events and causes no redraw, so the setter can be
                // assigned repeatedly with the same string.
                if (base.Text != value)
                {
                    RaisePropertyChangingEvent("Text", false);
                    base.Text = value;
                    // Invalidate sits between the changing and changed events, so listeners to the
                    // changed event see the new value already in effect.
                    Invalidate();
                    RaisePropertyChangedEvent("Text", false);
                }
            }
        }

        /// <summary>
        /// Switching modes only redraws. Connection points are not added or removed here, although
        /// block mode skips the code in DrawShape that manages heat-transfer points.
        /// </summary>
        [Category("Appearance")]
        [Description("Draw the unit as a block. Used when the drawing type is a Block Flow Diagram")]
        [CycadElement]
        public bool DrawAsBlock
        {
            get => drawAsBlock;
            set
            {
                if (drawAsBlock != value)
                {
                    RaisePropertyChangingEvent("DrawAsBlock");
                    drawAsBlock = value;
                    Invalidate();
                    RaisePropertyChangedEvent("DrawAsBlock");
                }
            }
        }

        /// <summary>
        /// Same change-guard pattern as Text: nothing is raised when the value is unchanged, and
        /// the element is redrawn before the changed event fires.
        /// </summary>
        [Category("Appearance")]
        [Description("Visibility")]
        [Hookable]
        [Recordable]
        [InvalidateOnChanged]
        [MergableProperty(false)]
        [CycadElement]
        public new bool Visible
        {
            get => base.Visible;
            set
            {
                if (base.Visible != value)
                {
                    RaisePropertyChangingEvent("Visible", false);
                    base.Visible = value;
                    Invalidate();
                    RaisePropertyChangedEvent("Visible", false);
                }
            }
        }

        /// <summary>
        /// The comparison reads the Style property, which returns base.Style, so it compares
        /// against the current base value before replacing it.
        /// </summary>
        [Category("Appearance")]
        [Description("Style")]
        [CycadElement]
        public new Style Style
        {
            get => base.Style;
            set
            {
                if (Style != value)
                {
                    RaisePropertyChangingEvent("Style", true);
                    base.Style = value;
                    Invalidate();
                    RaisePropertyChangedEvent("Style", true);
                }
            }
        }

        [Category("Appearance")]
        [Description("Set the layer to which this drawing element belongs.")]
        [CycadElement]
        public new ElementLayerCollection Layers => base.Layers;

        /// <summary>
        /// A size set through this property raises Size events. The pixel-to-inch default in
        /// OnSizePositionChanged writes base.Size directly and raises none.
        /// </summary>
        [Category("Appearance")]
        [Description("Size")]
        [CycadElement]
        public new Size2D Size
        {
            get => base.Size;
            set
            {
                if ((Size) != value)
                {
                    RaisePropertyChangingEvent("Size", true);
                    base.Size = value;
                    Invalidate();
                    RaisePropertyChangedEvent("Size", true);
                }
            }
        }

        /// <summary>
        /// Follows the same guarded pattern as the other appearance properties: unchanged values
        /// are ignored and changes redraw the element.
        /// </summary>
        [Category("Appearance")]
        [Description("Opacity")]
        [CycadElement]
        public new float Opacity
        {
            get => base.Opacity;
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
        [CycadElement]
        public new ElementPinPoint PinPoint
        {
            get => base.PinPoint;
            set
            {
                if ((PinPoint) != value)
                {
                    RaisePropertyChangingEvent("Pinpoint", false);
                    base.PinPoint = value;
                    Invalidate();
                    RaisePropertyChangedEvent("Pinpoint", false);
                }
            }
        }

        /// <summary>
        /// The setter raises property events but does not redraw. A changed HeatTransferEquipment
        /// choice adds or removes connection points only when DrawShape next draws the vessel.
        /// </summary>
        [Category("EnergyBalance")]
        [CycadElement]
        [Description("Set the information required in order to calculate the heat transfer to the equipment.")]
        public HeatTransfer HeatTransfer
        {
            get => heatTransfer;
            set
            {
                if (heatTransfer != value)
                {
                    RaisePropertyChangingEvent("HeatTransfer");
                    heatTransfer = value;

                    RaisePropertyChangedEvent("HeatTransfer");
                }
            }
        }

        /// <summary>
        /// The same EnergyLoss object is written under EnergyBalanceList by XmlProcessUnit and to
        /// the archive after the tag location.
        /// </summary>
        [Category("EnergyBalance")]
        [CycadElement]
        [Description("Sets the amount or returns the calculated amount of heat lost or gained from the environment.")]
        public EnergyLoss HeatLoss
        {
            get => heatloss;
            set
            {
                if (heatloss != value)
                {
                    RaisePropertyChangingEvent("HeatLoss");
                    heatloss = value;

                    RaisePropertyChangedEvent("HeatLoss");
                }
            }
        }

        /// <summary>
        /// OnAddToDiagram and the designer constructor set Temperature to "0.0" when it is empty,
        /// so a new element starts with a rise of 0.0 rather than an empty value.
        /// </summary>
        [Category("Calculation")]
        [CycadElement]
        [Description(
            "The increase of the boiling point of the solution above that of pure water due to salts in solution.")]
        public TemperatureAndUnit BoilingPointRise
        {
            get => boilingPointRise;
            set
            {
                if (boilingPointRise != value)
                {
                    RaisePropertyChangingEvent("Boiling Point Rise");
                    boilingPointRise = value;
                    RaisePropertyChangedEvent("Boiling Point Rise");
                }
            }
        }

        /// <summary>
        /// The value is written to the XML and the design-criteria sheet under the label "Steam
        /// Efficiency", with the unit "t Water Evaporated/t Steam". It defaults to 0 and is read
        /// back as a double from the archive.
        /// </summary>
        [Category("Calculation")]
        [CycadElement]
        [Description(
            "The amount of water evaporated per ton of steam provided. This is used to calculate the steam supply to the evaporator.")]
        public double SteamEconomy
        {
            get => steamEconomy;
            set
            {
                if (steamEconomy != value)
                {
                    RaisePropertyChangingEvent("Steam Efficiency");
                    steamEconomy = value;
                    RaisePropertyChangedEvent("Steam Efficiency");
                }
            }
        }

        /// <summary>
        /// OnAddToDiagram hands this same list reference to designpt. A list assigned here after
        /// the element is added is not passed on until the element is added to a diagram again.
        /// </summary>
        [Category("Process Unit")]
        [Browsable(false)]
        public ArrayList ComponentsList
        {
            get => componentsList;
            set => componentsList = value;
        }

        [Browsable(false)]
        public ArrayList SelectedList
        {
            // Both branches return the field, so the getter yields null exactly when the field is
            // null.
            get
            {
                if (selectedList != null)
                    return selectedList;
                return null;
            }
            set
            {
                if (selectedList != value)
                {
                    RaisePropertyChangingEvent("Selected", true);
                    selectedList = value;
                    RaisePropertyChangedEvent("Selected", true);
                }
            }
        }

        [Description("Set whether the unit is to be calculated.")]
        [CycadElement]
        [Category("Calculation")]
        public bool Active
        {
            get => active;
            set
            {
                if (active != value)
                {
                    RaisePropertyChangingEvent("Active");
                    active = value;
                    RaisePropertyChangedEvent("Active");
                }
            }
        }

        /// <summary>
        /// Read-only in the grid and raises no events. It starts at -1 and is restored from the
        /// archive.
        /// </summary>
        [Category("Process Unit")]
        [ReadOnly(true)]
        [Description("The ProcessUnitID value, which is set automatically")]
        [CycadElement]
        public int ProcessUnitID
        {
            get => processUnitID;
            // Assigning the same ID is a no-op. Any other value replaces the field without
            // notification.
            set
            {
                if (processUnitID != value)
                    processUnitID = value;
            }
        }

        [Category("Process Unit")]
        [Description("Gets or sets the Process Type.")]
        [CycadElement]
        public string ProcessType
        {
            get
            {
                // The type is taken as the second dot-separated part of ToString, so for the type
                // name "DorvoTec.Evaporator" this returns "Evaporator". The getter also
                // overwrites the stored processType on every read, and a string with no dot throws
                // IndexOutOfRangeException.
                var typedd = ToString();
                var typee = new[] { "", "" };
                typee = typedd.Split('.');
                processType = typee[1];
                return processType;
            }
            // A value set here lasts only until the next get, which recomputes it from ToString.
            // XmlProcessUnit, EquipmentList and ProcessDesignCriteria read the field directly, so
            // they see whatever the last get, set or archive read stored.
            set
            {
                if (processType != value)
                    processType = value;
            }
        }

        /// <summary>
        /// Changing the tag redraws the element but raises no property events. DrawText hides the
        /// tag box when the text is empty or a single space.
        /// </summary>
        [Category("Process Unit")]
        [Description("The equipment number or tag.")]
        [CycadElement]
        [Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
        public string EquipmentTag
        {
            get => equipmentTag;
            set
            {
                if (equipmentTag != value)
                {
                    equipmentTag = value;
                    Invalidate();
                }
            }
        }

        [Category("Process Unit")]
        [Description("A description of the equipment.")]
        [CycadElement]
        [Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
        public string EquipmentDescription
        {
            get => equipmentDescription;
            set
            {
                if (equipmentDescription != value)
                {
                    equipmentDescription = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// When this is empty, EquipmentList and ProcessDesignCriteria copy processType into it.
        /// After either report runs, the field is no longer empty and is saved that way.
        /// </summary>
        [Category("Process Unit")]
        [Description("The type, model or additional name of the equipment.")]
        [CycadElement]
        [Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
        public string EquipmentType
        {
            get => equipmentType;
            set
            {
                if (equipmentType != value)
                {
                    equipmentType = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Stored in the archive as an int and written to XML under "Model" as its enum name.
        /// Changes raise no events.
        /// </summary>
        [Category("Calculation")]
        [Description("The type of evaporator model to be used.")]
        [CycadElement]
        public eEvaporatorModel EvaporatorModel
        {
            get => evaporatorModel;
            set
            {
                if (evaporatorModel != value)
                    evaporatorModel = value;
            }
        }

        /// <summary>
        /// Has no CycadElement attribute, unlike EvaporatorModel, but it is still archived and
        /// copied in CloneInternals.
        /// </summary>
        [Category("Calculation")]
        [Description("The type of reactor model to be used.")]
        public eReactorModel ReactorModel
        {
            get => reactorModel;
            set
            {
                if (reactorModel != value)
                    reactorModel = value;
            }
        }

        /// <summary>
        /// The size/position events are nested inside the property events. The stored offset is not
        /// updated here, so callers that move the tag (MoveElementPointCallback) must update
        /// pTagControlPointOffset themselves before assigning.
        /// </summary>
        [ReadOnly(true)]
        [Category("Process Unit")]
        [Description("Position of the TagControlPoint")]
        public Point2D EquipmentTagControlPoint
        {
            get => pTagControlPointLocation;
            set
            {
                Point2D pt = value;
                if (pTagControlPointLocation != pt)
                {
                    RaisePropertyChangingEvent("pTagControlPoint");
                    RaiseSizePositionChangingEvent();
                    pTagControlPointLocation = pt;
                    RaiseSizePositionChangedEvent();
                    RaisePropertyChangedEvent("pTagControlPoint");
                }
            }
        }

        /// <summary>
        /// The tag handle is created once and added to every build of the list.
        /// </summary>
        protected override ControlPointCollection BuildControlPoints()
        {
            // The base handles come first and the tag handle is appended last. The same
            // ControlPoint instance is reused on every build, so the reference comparisons in the
            // callbacks below keep matching it.
            var list = base.BuildControlPoints();
            if (pTagControlPoint == null)
            {
                // The BottomCenter position and empty offset are only nominal:
                // GetElementPointLocationCallback reports pTagControlPointLocation for this handle
                // instead.
                pTagControlPoint = new ControlPoint(ElementPointPositionType.BottomCenter, Point2DExtended.Empty);
                pTagControlPoint.FillColor = Color.Yellow;
            }
            list.Add(pTagControlPoint);

            return list;
        }

        public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
        {
            // Only the tag handle is served by the location and move callbacks here. Every other
            // element point is left to the base behaviour.
            if (elementPoint == pTagControlPoint)
                return true;
            return base.GetElementPointCallbackSupported(elementPoint);
        }

        public override Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
        {
            // Returns the stored location, so the handle appears where the tag box is drawn rather
            // than at its nominal BottomCenter position.
            if (elementPoint == pTagControlPoint)
                return pTagControlPointLocation;
            return base.GetElementPointLocationCallback(elementPoint);
        }

        /// <summary>
        /// Every element point, not only the tag handle, is reported as movable, and any offset is
        /// accepted unchanged.
        /// </summary>
        public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset,
            bool allowAdjustingOffset)
        {
            // Returning true without changing offset means no snapping or limiting is applied to
            // any drag.
            return true;
        }

        /// <summary>
        /// The handle's offset from the bounding-box centre is stored so that OnSizePositionChanged
        /// can keep the tag in the same place relative to the shape when the shape moves. Moving
        /// the handle 0.2 in to the right of a centre at X = 1.0 in stores an offset X of 0.2 in.
        /// </summary>
        public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
        {
            if (elementPoint == pTagControlPoint)
            {
                // The new location is the current tag location shifted by the drag offset. The
                // offset is taken from that new location before the property is set, so both stay
                // consistent.
                Point2D pd = EquipmentTagControlPoint;
                pd.Offset(offset);
                pTagControlPointOffset.X = pd.X - BoundingRectangle.Center.X;
                pTagControlPointOffset.Y = pd.Y - BoundingRectangle.Center.Y;
                EquipmentTagControlPoint = pd;
            }
        }

        /// <summary>
        /// Connection points are added only when the collection is empty, so an element loaded with
        /// its points already present does not get duplicates.
        /// </summary>
        protected override void OnAddToDiagram(Document document)
        {
            base.OnAddToDiagram(document);

            // The design point gets the element's component list before any points are added.
            designpt.ComponentsList = componentsList;
            // placeTag must be captured before the points are added, because the count below
            // changes and the tag branch later relies on the original count.
            bool placeTag = ConnectionPoints.Count == 0;
            if (ConnectionPoints.Count == 0)
            {
                // Order of addition: inlet, outlet, vapour, design point. The heat-transfer points
                // are not added here; DrawShape adds them later as the heat-transfer choice
                // requires.
                ConnectionPoints.Add(input1);
                ConnectionPoints.Add(output1);
                ConnectionPoints.Add(gasOut);
                ConnectionPoints.Add(designpt);
            }

            // Both branches work from the current bounding-box centre, so the tag is tied to where
            // the shape sits at the moment of the add.
            Point2D pt = BoundingRectangle.Center;
            // On the first add a tag with no offset stored (a pasted copy keeps its own) is placed
            // three quarters of the height below the centre. For a height of 1.5 in, that is
            // 1.125 in below the centre. Later adds keep the
            // current tag location and take the offset from it.
            if (placeTag)
            {
                if (pTagControlPointOffset == new Point2D())
                    pTagControlPointOffset.Y = BoundingRectangle.Height / 2 * 1.5;
                pt.Offset(pTagControlPointOffset);
                pTagControlPointLocation = pt;
            }
            else
            {
                // Example: a tag at Y = 3.0 in with the centre at Y = 2.0 in stores an offset Y of
                // 1.0 in, which OnSizePositionChanged then re-applies.
                pTagControlPointOffset.X = pTagControlPointLocation.X - pt.X;
                pTagControlPointOffset.Y = pTagControlPointLocation.Y - pt.Y;
            }
            // The boiling point rise is set to "0.0" only when it holds no value, so a stored
            // value is kept.
            if (string.IsNullOrEmpty(boilingPointRise.Temperature))
                boilingPointRise.Temperature = "0.0";
            // Runs on every add, so the inlet and outlet offsets and the heat-transfer points are
            // brought up to date even for elements loaded with their points already present.
            PositionConnectionPoints();
        }

        protected override void OnSizePositionChanged(EventArgs e)
        {
            // The base handler runs first, so BoundingRectangle already reflects the new size and
            // position when the tag is recomputed.
            base.OnSizePositionChanged(e);

            // A size still in pixels (not sized yet) is replaced by the fixed default of 0.75 in by 1.50 in.
            // The assignment goes through base.Size, so it raises no Size property events.
            if ((Size).GetUnitType() == MeasurementUnitType.Pixel)
            {
                base.Size = new Size2D(new MeasurementUnit(0.75, MeasurementUnitType.Inch),
                    new MeasurementUnit(1.50, MeasurementUnitType.Inch));
            }

            // The tag point is rebuilt from the new centre plus the stored offset so the tag
            // follows the shape.
            Point2D pt = new Point2D(BoundingRectangle.Center.X, BoundingRectangle.Center.Y);
            // Example: a centre at (2.0, 2.0) in with an offset of (0, 1.125) in puts the tag at
            // (2.0, 3.125) in.
            pt.X += pTagControlPointOffset.X;
            pt.Y += pTagControlPointOffset.Y;
            pTagControlPointLocation = pt;
        }

        [CycadElement]
        [Category("Process Unit")]
        [Description("Edit the connection points.")]
        public new ConnectionPointCollection ConnectionPoints => base.ConnectionPoints;

        /// <summary>
        /// Unlike most setters here, it raises both events even when the value is unchanged. The
        /// value defaults to 1 and appears on the design-criteria sheet as "Number of units".
        /// </summary>
        [CycadElement]
        [Category("Process Unit")]
        [Description("The number of pieces of equipment that is represented by this symbol.")]
        public int NumberOf
        {
            get => numberOf;
            set
            {
                RaisePropertyChangingEvent("NumberOf", false);
                numberOf = value;
                RaisePropertyChangedEvent("NumberOf", false);
            }
        }

        [Browsable(false)]
        public DesignPoint DesignPoint
        {
            get => designpt;
            // Replacing the design point changes only this field. designPoints and
            // ConnectionPoints keep whatever object they already hold.
            set
            {
                if (designpt != value)
                    designpt = value;
            }
        }

        /// <summary>
        /// The designer constructor creates this collection holding designpt. After loading, it
        /// exists only if the archive stored at least one design point.
        /// </summary>
        [Category("Process Unit")]
        public ConnectionPointCollection DesignPoints
        {
            get => designPoints;
            set
            {
                if (designPoints != value)
                    designPoints = value;
            }
        }

        /// <summary>
        /// Archived as an int and copied on clone. Changes raise no events.
        /// </summary>
        [Category("Calculation")]
        [Description("Sets the calculation mode.")]
        public eDesignMode DesignMode
        {
            get => designMode;
            set
            {
                if (designMode != value)
                    designMode = value;
            }
        }

        [Browsable(false)]
        public Reaction ReactionSingle
        {
            get => reactionSingle;
            set => reactionSingle = value;
        }

        protected override void DrawShape(IRenderEngine engine)
        {
            // Block mode fills and outlines the bounding rectangle and draws Text centred in it.
            // The zero-degree rotation leaves the text unrotated, and the render state is restored
            // before returning, so the vessel outline is not drawn.
            if (drawAsBlock)
            {
                // The rectangle is filled before it is outlined, so the border is drawn on top of
                // the fill.
                FillGeometryPrimitive(engine, BoundingRectangle);
                DrawGeometryPrimitive(engine, BoundingRectangle);
                IRenderGraphics graphics = engine.Graphics;
                Angle ag1 = new Angle(0, AngleUnitType.Degree);
                IRenderGraphicsState state = graphics.SaveState();

                TransformOperationQueue tq = new TransformOperationQueue();
                Point2D cent = new Point2D();
                // The text shape starts with an empty rectangle. It is given real bounds below,
                // before it is rendered.
                ParagraphText shape = new ParagraphText(Text, Rectangle2D.Empty);
                if (shape != null)
                {
                    Size2D strz = MeasureString(engine, shape.Text);
                    Rectangle2D rect = new Rectangle2D(
                        BoundingRectangle.Center.X - strz.Width / 2,
                        BoundingRectangle.Center.Y - strz.Height / 2,
                        strz.Width,
                        strz.Height);

                    // Setting the text shape to the element's bounds makes its centre the pivot
                    // for the rotation queued next.
                    shape.BoundingRectangle = BoundingRectangle;
                    cent = shape.BoundingRectangle.Center;

                    tq.Enqueue(new TransformRotate(ag1, cent));

                    graphics.Transform = tq.GetCompositeMatrix(graphics.UnitType);
                    Point2D point;
                    point = new Point2D();

                    point.X = shape.BoundingRectangle.Center.X;
                    point.Y = shape.BoundingRectangle.Center.Y;
                    // The centre is passed through GetTransformedPoint, and a rectangle the size
                    // of the element is rebuilt around the result. The text is therefore laid out
                    // in a box the full size of the element.
                    point = GetTransformedPoint(point);
                    rect = new Rectangle2D(
                        point.X - BoundingRectangle.Width / 2,
                        point.Y - BoundingRectangle.Height / 2,
                        BoundingRectangle.Width,
                        BoundingRectangle.Height);

                    shape.BoundingRectangle = rect;

                    // The text shape is converted from world to page coordinates before rendering,
                    // to match the page-space transform set on graphics above.
                    CoordinateConverter.WorldToPage(this, shape).RenderFill(graphics);
                }

                //restore render state
                graphics.RestoreState(state);

                return;
            }

            MeasurementUnit mid;
            // mid is half the element width. Example: a width of 0.75 in gives mid = 0.375 in,
            // which sets all the connection, coil and jacket spacing below.
            mid = (BoundingRectangle.Right - BoundingRectangle.Left) / 2;

            MeasurementUnit height;
            // The head depth is one tenth of the height. Each domed end is the half of a
            // full-width ellipse of that depth, drawn inside the top and bottom strips.
            height = (BoundingRectangle.Bottom - BoundingRectangle.Top) / 10;

            Point2D topLeft;
            topLeft = new Point2D();
            topLeft.Y = BoundingRectangle.Top;
            topLeft.X = BoundingRectangle.Left;

            Point2D topRightJackStart;
            topRightJackStart = new Point2D();
            topRightJackStart.Y = BoundingRectangle.Top;
            topRightJackStart.X = BoundingRectangle.Right;

            Point2D botLeftJackEnd;
            botLeftJackEnd = new Point2D();
            botLeftJackEnd.Y = BoundingRectangle.Bottom;
            botLeftJackEnd.X = BoundingRectangle.Left;

            Point2D botRightJackEnd;
            botRightJackEnd = new Point2D();
            botRightJackEnd.Y = BoundingRectangle.Bottom;
            botRightJackEnd.X = BoundingRectangle.Right;

            // topJacket and botJacket are full-width strips of the head depth along the top and
            // bottom edges. Each is the bounding box of the ellipse whose half forms one domed
            // end.
            Rectangle2D topJacket = new Rectangle2D(topLeft.X, topLeft.Y,
                topRightJackStart.X - topLeft.X, height);
            Rectangle2D botJacket = new Rectangle2D(botLeftJackEnd.X, botLeftJackEnd.Y - height,
                topRightJackStart.X - topLeft.X, height);

            Point2D pt1;
            pt1 = new Point2D();
            Point2D pt2;
            pt2 = new Point2D();
            Polyspline polyParam = new Polyspline();

            // The top arc starts at 180 degrees, the left end of the strip's ellipse, and sweeps
            // 180 degrees to the right end. The right side line then continues from there.
            Arc ArcParam = new Arc(topJacket, 180, 180);
            pt1.X = topRightJackStart.X;
            pt1.Y = topRightJackStart.Y + height;
            pt2.X = botRightJackEnd.X;
            pt2.Y = botRightJackEnd.Y - height;
            // The right side runs from one head depth below the top to one head depth above the
            // bottom, meeting the ends of both arcs.
            Line RLineParam = new Line(pt1, pt2);
            // The bottom arc starts at 0 degrees, the right end of the bottom strip's ellipse, and
            // sweeps 180 degrees to the left end, so the outline keeps running in one direction.
            Arc ArcParam2 = new Arc(botJacket, 0, 180);
            pt1.X = topLeft.X;
            pt1.Y = botLeftJackEnd.Y - height;
            pt2.X = topLeft.X;
            // The left side stops at half the head depth rather than the full depth. CloseFigure
            // joins it back to the start of the top arc.
            pt2.Y = topLeft.Y + height / 2;
            Line LLineParam = new Line(pt1, pt2);

            // The segments are appended in drawing order (top arc, right side, bottom arc, left
            // side) so that the polyspline forms one continuous closed path that can be filled.
            polyParam.AddToTail(ArcParam);
            polyParam.AddToTail(RLineParam);
            polyParam.AddToTail(ArcParam2);
            polyParam.AddToTail(LLineParam);
            polyParam.CloseFigure(engine);
            FillGeometryPrimitive(engine, polyParam);
            DrawGeometryPrimitive(engine, polyParam);

            // These two lines cross the full width at the head depth, marking the seams between
            // the domed ends and the shell. They are drawn after the fill, so they stay visible.
            pt1.X = topLeft.X;
            pt1.Y = topLeft.Y + height;
            pt2.X = topRightJackStart.X;
            pt2.Y = topRightJackStart.Y + height;
            DrawLine(engine, pt1, pt2);
            pt1.X = botLeftJackEnd.X;
            pt1.Y = botLeftJackEnd.Y - height;
            pt2.X = botRightJackEnd.X;
            pt2.Y = botRightJackEnd.Y - height;
            DrawLine(engine, pt1, pt2);

            Point2D conn1;
            conn1 = new Point2D();
            // conn1 to conn4 sit one sixth of the half-width outside the sides. For a 0.75 in wide
            // shape, the half-width is 0.375 in, so they sit 0.0625 in outside each side and 0.25
            // in below the top or above the bottom.
            conn1.Y = BoundingRectangle.Top + mid / 2 + mid / 6;
            conn1.X = BoundingRectangle.Right + mid / 6;
            Point2D conn2;
            conn2 = new Point2D();
            conn2.Y = BoundingRectangle.Bottom - mid / 2 - mid / 6;
            conn2.X = BoundingRectangle.Right + mid / 6;
            Point2D conn3;
            conn3 = new Point2D();
            conn3.Y = BoundingRectangle.Top + mid / 2 + mid / 6;
            conn3.X = BoundingRectangle.Left - mid / 6;
            Point2D conn4;
            conn4 = new Point2D();
            conn4.Y = BoundingRectangle.Bottom - mid / 2 - mid / 6;
            conn4.X = BoundingRectangle.Left - mid / 6;


            // The heat-transfer choice is applied during painting, so changing it adds or removes
            // the heat-transfer connection points on the next redraw.
            switch (heatTransfer.HeatTransferEquipment)
            {
                // With no heat-transfer equipment, any heat-transfer points already present are
                // stripped from the connection points on this redraw.
                case eHeatTransferEquipment.None:
                    RemoveHeatTransferPoints();
                    break;
                case eHeatTransferEquipment.Coils:
                    // PositionCoils runs first, so the inlet and outlet points line up with the
                    // coil ends drawn below.
                    PositionCoils();

                    Point2D lpt1;
                    lpt1 = new Point2D();
                    Point2D lpt2;
                    lpt2 = new Point2D();
                    Point2D lpt3;
                    lpt3 = new Point2D();
                    Point2D lpt4;
                    lpt4 = new Point2D();
                    Point2D lpt5;
                    lpt5 = new Point2D();
                    Point2D lpt6;
                    lpt6 = new Point2D();
                    Point2D lpt7;
                    lpt7 = new Point2D();
                    Point2D lpt8;
                    lpt8 = new Point2D();
                    Point2D lpt9;
                    lpt9 = new Point2D();
                    Point2D lpt10;
                    lpt10 = new Point2D();
                    Point2D lpt11;
                    lpt11 = new Point2D();

                    // The coil starts at the bottom, rises one third of the half-width, then runs
                    // leftwards through seven half-circles of diameter mid/8 that alternate above
                    // and below, before dropping back to the bottom.
                    lpt1.X = BoundingRectangle.Right - mid / 2 - mid / 16;
                    lpt1.Y = BoundingRectangle.Bottom;
                    lpt2.X = lpt1.X;
                    lpt2.Y = lpt1.Y - mid / 3;

                    // Example: with mid = 0.375 in, mid/8 = 0.046875 in, so lpt3 through lpt9 step
                    // left by that much each. lpt9 ends 0.328125 in left of lpt2, and the rise to
                    // lpt2 is mid/3 = 0.125 in.
                    lpt3.X = lpt2.X - mid / 8;
                    lpt3.Y = lpt2.Y - mid / 8;
                    lpt4.X = lpt3.X - mid / 8;
                    lpt4.Y = lpt2.Y;
                    lpt5.X = lpt4.X - mid / 8;
                    lpt5.Y = lpt4.Y - mid / 8;
                    lpt6.X = lpt5.X - mid / 8;
                    lpt6.Y = lpt2.Y;
                    lpt7.X = lpt6.X - mid / 8;
                    lpt7.Y = lpt6.Y - mid / 8;
                    lpt8.X = lpt7.X - mid / 8;
                    lpt8.Y = lpt2.Y;
                    lpt9.X = lpt8.X - mid / 8;
                    lpt9.Y = lpt8.Y - mid / 8;
                    lpt10.X = lpt9.X;
                    lpt10.Y = lpt2.Y;

                    lpt11.X = lpt10.X;
                    lpt11.Y = lpt1.Y;

                    // Each half-circle's bounding square has its top-left corner at the matching
                    // lpt point and a side of mid/8. The sweep of -180 or 180 degrees from 0 sets
                    // whether that loop bulges one way or the other.
                    Rectangle2D Rect1 = new Rectangle2D(lpt3.X, lpt3.Y, mid / 8, mid / 8);
                    Rectangle2D Rect2 = new Rectangle2D(lpt4.X, lpt4.Y, mid / 8, mid / 8);
                    Rectangle2D Rect3 = new Rectangle2D(lpt5.X, lpt5.Y, mid / 8, mid / 8);
                    Rectangle2D Rect4 = new Rectangle2D(lpt6.X, lpt6.Y, mid / 8, mid / 8);
                    Rectangle2D Rect5 = new Rectangle2D(lpt7.X, lpt7.Y, mid / 8, mid / 8);
                    Rectangle2D Rect6 = new Rectangle2D(lpt8.X, lpt8.Y, mid / 8, mid / 8);
                    Rectangle2D Rect7 = new Rectangle2D(lpt9.X, lpt9.Y, mid / 8, mid / 8);

                    Polyspline coil = new Polyspline();
                    Line CLineParam = new Line(lpt1, lpt2);
                    Arc CoilArc1 = new Arc(Rect1, 0, -180);
                    Arc CoilArc2 = new Arc(Rect2, 0, 180);
                    Arc CoilArc3 = new Arc(Rect3, 0, -180);
                    Arc CoilArc4 = new Arc(Rect4, 0, 180);
                    Arc CoilArc5 = new Arc(Rect5, 0, -180);
                    Arc CoilArc6 = new Arc(Rect6, 0, 180);
                    Arc CoilArc7 = new Arc(Rect7, 0, -180);

                    Line CLineParamE = new Line(lpt10, lpt11);

                    coil.AddToTail(CLineParam);
                    coil.AddToTail(CoilArc1);
                    coil.AddToTail(CoilArc2);
                    coil.AddToTail(CoilArc3);
                    coil.AddToTail(CoilArc4);
                    coil.AddToTail(CoilArc5);
                    coil.AddToTail(CoilArc6);
                    coil.AddToTail(CoilArc7);
                    coil.AddToTail(CLineParamE);
                    // The coil is outlined but not filled, so it shows as a line over the filled
                    // vessel.
                    DrawGeometryPrimitive(engine, coil);

                    break;

                case eHeatTransferEquipment.Jacket:
                    // PositionJacket adds missing jacket points without moving ones already
                    // present.
                    PositionJacket();
                    // The jacket lines begin one sixth of the half-width inside the top and bottom
                    // corners and run out to conn1 through conn4, forming an open box on each
                    // side.
                    topRightJackStart.Y = topRightJackStart.Y + mid / 6;
                    topLeft.Y = topLeft.Y + mid / 6;
                    botLeftJackEnd.Y = botLeftJackEnd.Y - mid / 6;
                    botRightJackEnd.Y = botRightJackEnd.Y - mid / 6;

                    DrawLine(engine, topRightJackStart, conn1);
                    DrawLine(engine, botRightJackEnd, conn2);
                    DrawLine(engine, conn1, conn2);
                    DrawLine(engine, topLeft, conn3);
                    DrawLine(engine, botLeftJackEnd, conn4);
                    DrawLine(engine, conn4, conn3);

                    break;
            }
        }

        /// <summary>
        /// Only the ConnectionPoints collection is changed. heatTransferPtIn and heatTransferPtOut
        /// keep their objects, so PositionCoils or PositionJacket can add the same points again
        /// later.
        /// </summary>
        private void RemoveHeatTransferPoints()
        {
            // The loop runs backwards so that removing an item does not skip the one after it.
            for (int i = ConnectionPoints.Count - 1; i >= 0; i--)
            {
                ConnectionPoint cp = ConnectionPoints[i];
                if (cp is HeatTransferPoint)
                    ConnectionPoints.Remove(cp);
            }
        }

        protected override void DrawText(IRenderEngine engine)
        {
            // A tag that is empty or a single space draws nothing. Other whitespace-only tags are
            // still drawn.
            if (equipmentTag != "" && equipmentTag != " ")
            {
                // RotateTag centres the boxed tag on EquipmentTagControlPoint, the location the
                // tag handle reports.
                RotateTag(engine);
            }
        }

        private void RotateTag(IRenderEngine engine)
        {
            // The temporary Style and Font are created in using blocks, so both are disposed when
            // the tag has been drawn.
            using (Style style = new Style())
            {
                style.TextProperties.VerticalAlignment = VerticalAlignment.Top;
                style.TextProperties.HorizontalAlignment = StringAlignment.Near;
                style.OutlineProperties.Weight = LineWeight.Thin;

                // The tag uses the element's font face, size and style, but with a thin outline
                // and top-left alignment, and it is boxed with a 0.5 mm outline.
                using (Font font = new Font(Style.TextProperties.Font.Name,
                           Style.TextProperties.Font.Size,
                           Style.TextProperties.Font.Style))
                {
                    style.TextProperties.Font = font;
                    engine.Graphics.SetStyle(style);
                    IRenderGraphics graphics = engine.Graphics;
                    ParagraphText shape = new ParagraphText("", Rectangle2D.Empty);
                    shape.Text = equipmentTag;
                    Size2D size = MeasureString(engine, equipmentTag);
                    // The box is centred on the tag point and sized to the measured text. Example:
                    // a 0.6 by 0.2 in text at (2.0, 3.0) in gets a box from (1.7, 2.9) in.
                    shape.BoundingRectangle = new Rectangle2D(
                        EquipmentTagControlPoint.X - size.Width / 2,
                        EquipmentTagControlPoint.Y - size.Height / 2,
                        size.Width,
                        size.Height);

                    // save render state so we don't blow any state user has set
                    Angle ag1 = new Angle(0, AngleUnitType.Degree);

                    IRenderGraphicsState state = graphics.SaveState();
                    TransformOperationQueue tq = new TransformOperationQueue();
                    Point2D cent = new Point2D();
                    if (shape != null)
                    {
                        // The centre is converted to page coordinates because the rotation is
                        // composed into graphics.Transform, which works in page space.
                        cent = CoordinateConverter.WorldToPage(this, shape.BoundingRectangle.Center);
                    }

                    if (shape == null)
                        return;
                    {
                        //rotate the text   
                        tq.Enqueue(new TransformRotate(ag1, cent));
                        graphics.Transform = tq.GetCompositeMatrix(graphics.UnitType);
                        graphics.OutlineProperties.Weight =
                            new LineWeight(new MeasurementUnit(0.5, MeasurementUnitType.Millimeter));
                        CoordinateConverter.WorldToPage(this, shape).RenderFill(graphics);
                        // The outline is drawn after the text, using the bounding rectangle
                        // converted to page space, so the box frames the text without covering it.
                        CoordinateConverter.WorldToPage(this, shape.BoundingRectangle).RenderOutline(graphics);

                        //restore render state
                        graphics.RestoreState(state);
                    }
                }
            }
        }

        protected override void OnSizePositionChanging(EventArgs e)
        {
            // Nothing is added to the base behaviour. The tag is recomputed after the change, in
            // OnSizePositionChanged.
            base.OnSizePositionChanging(e);
        }

        private void PositionConnectionPoints()
        {
            MeasurementUnit mid;
            // The inlet and outlet share one offset: a third of the height upward from their
            // anchor positions.
            mid = BoundingRectangle.Height / 3;

            Point2D output;
            output = new Point2D();
            output.Y = new MeasurementUnit(0.0, MeasurementUnitType.Inch);
            output.X = new MeasurementUnit(0.00, MeasurementUnitType.Inch);
            output.Y = output.Y - mid;

            // The null checks let the method run even if either point field holds no object.
            if (input1 != null)
                input1.Offset = new Point2DExtended(output);
            if (output1 != null)
                output1.Offset = new Point2DExtended(output);

            // The jacket is only placed during painting, in DrawShape through PositionJacket, so
            // nothing is done for it here.
            switch (heatTransfer.HeatTransferEquipment)
            {
                case eHeatTransferEquipment.None:
                    RemoveHeatTransferPoints();
                    break;

                case eHeatTransferEquipment.Coils:
                    PositionCoils();
                    break;
                case eHeatTransferEquipment.Jacket:
                    break;
            }
        }

        private void PositionJacket()
        {
            MeasurementUnit mid;
            // mid is half the width, as in DrawShape, so the jacket points follow the same spacing
            // as the jacket lines.
            mid = (BoundingRectangle.Right - BoundingRectangle.Left) / 2;

            Point2D coila;
            coila = new Point2D();
            coila.X = new MeasurementUnit(0.00, MeasurementUnitType.Inch);
            coila.Y = new MeasurementUnit(0.00, MeasurementUnitType.Inch);

            // Jacket points get an offset only when they are first added. Points already in the
            // collection keep their earlier offset, so a jacket drawn after coils keeps the coil
            // positions.
            if ((heatTransferPtIn != null) && (!ConnectionPoints.Contains(heatTransferPtIn)))
            {
                coila.X = new MeasurementUnit(0.00, MeasurementUnitType.Inch);
                coila.X = coila.X - mid / 6;
                coila.Y = new MeasurementUnit(-0.00, MeasurementUnitType.Inch);
                // Example: mid = 0.375 in gives the inlet an offset of (-0.0625, -0.25) in from
                // its Top anchor. The outlet below gets (+0.0625, -0.25) in.
                coila.Y = coila.Y - mid / 2 - mid / 6;
                ConnectionPoints.Add(heatTransferPtIn);
                heatTransferPtIn.Offset = new Point2DExtended(coila);
            }

            if ((heatTransferPtOut != null) && (!ConnectionPoints.Contains(heatTransferPtOut)))
            {
                coila.X = new MeasurementUnit(0.00, MeasurementUnitType.Inch);
                coila.X = coila.X + mid / 6;

                coila.Y = new MeasurementUnit(-0.00, MeasurementUnitType.Inch);
                coila.Y = coila.Y - mid / 2 - mid / 6;
                heatTransferPtOut.Offset = new Point2DExtended(coila);
                ConnectionPoints.Add(heatTransferPtOut);
            }
        }

        private void PositionCoils()
        {
            MeasurementUnit mid;
            // Unlike PositionJacket, this method resets both offsets on every call, so switching
            // to coils moves points that a jacket left behind.
            mid = (BoundingRectangle.Right - BoundingRectangle.Left) / 2;


            Point2D coila;
            coila = new Point2D();
            coila.X = new MeasurementUnit(0.00, MeasurementUnitType.Inch);
            coila.Y = new MeasurementUnit(0.00, MeasurementUnitType.Inch);


            Point2D coilb;
            coilb = new Point2D();
            coilb.X = new MeasurementUnit(0.00, MeasurementUnitType.Inch);
            coilb.Y = new MeasurementUnit(0.00, MeasurementUnitType.Inch);

            if (heatTransferPtIn != null)
            {
                coila.Y = new MeasurementUnit(0.00, MeasurementUnitType.Inch);
                coila.X = new MeasurementUnit(0.00, MeasurementUnitType.Inch);
                // The coil inlet and outlet are moved inward from the Top anchor by half the
                // half-width less one sixteenth, which lines up with the coil ends drawn in
                // DrawShape.
                coila.X = coila.X - mid / 2 + mid / 16;
                heatTransferPtIn.Offset = new Point2DExtended(coila);

                if (!ConnectionPoints.Contains(heatTransferPtIn))
                    ConnectionPoints.Add(heatTransferPtIn);
            }
            // Both blocks test heatTransferPtIn, so the outlet is positioned only when the inlet
            // point exists.
            if (heatTransferPtIn != null)
            {
                coilb.Y = new MeasurementUnit(0.00, MeasurementUnitType.Inch);
                coilb.X = new MeasurementUnit(0.00, MeasurementUnitType.Inch);
                coilb.X = coilb.X + mid / 2 - mid / 16;
                heatTransferPtOut.Offset = new Point2DExtended(coilb);

                if (!ConnectionPoints.Contains(heatTransferPtOut))
                    ConnectionPoints.Add(heatTransferPtOut);
            }
        }

        /// <summary>
        /// Both branches of the getter return the field. XmlProcessUnit and ProcessDesignCriteria
        /// use the field directly.
        /// </summary>
        [Browsable(false)]
        public ReactionExtList ReactionList
        {
            get
            {
                if (reactionExtList != null)
                    return reactionExtList;
                return null;
            }
            set
            {
                if (reactionExtList != value)
                {
                    RaisePropertyChangingEvent("ReactionList", true);
                    reactionExtList = value;
                    RaisePropertyChangedEvent("ReactionList", true);
                }
            }
        }

        /// <summary>
        /// The grid shows the text held in the reactions field, which nothing here reassigns. The
        /// attached editor is what the user opens from this entry. XmlIgnore keeps it out of XML
        /// serialization.
        /// </summary>
        [XmlIgnore]
        [Category("Calculation")]
        [Description("Reactions Property Editor")]
        [Hookable]
        [InvalidateOnChanged]
        [MergableProperty(false)]
        [CycadElement]
        [Editor(typeof(UIReactionEventEditor), typeof(UITypeEditor))]
        public string Reactions => reactions;

        /// <summary>
        /// Volume.Volume is a string. ProcessDesignCriteria parses it with Double.Parse, so it
        /// needs to hold a number when that sheet is written.
        /// </summary>
        [Category("Calculation")]
        [Description("Evaporator Volume")]
        [Hookable]
        [Recordable]
        [InvalidateOnChanged]
        [CycadElement]
        public VolumeAndUnit Volume
        {
            get => volume;
            set
            {
                if (volume != value)
                {
                    RaisePropertyChangingEvent("Volume", true);
                    volume = value;
                    RaisePropertyChangedEvent("Volume", true);
                }
            }
        }

        [Category("Vessel")]
        [Description("Evaporator vessel materials of construction")]
        [Hookable]
        [Recordable]
        [InvalidateOnChanged]
        [CycadElement]
        public eVesselMaterialsOfConstruction MaterialsOfConstruction
        {
            get => materialsOfConstruction;
            set
            {
                if (materialsOfConstruction != value)
                {
                    RaisePropertyChangingEvent("MaterialsOfConstruction", true);
                    materialsOfConstruction = value;
                    RaisePropertyChangedEvent("MaterialsOfConstruction", true);
                }
            }
        }

        /// <summary>
        /// The temperature's value and unit are written to XML, the equipment list and the
        /// design-criteria sheet exactly as stored, without conversion.
        /// </summary>
        [Category("Operating Conditions")]
        [Description("Evaporator Temperature")]
        [Hookable]
        [Recordable]
        [InvalidateOnChanged]
        [CycadElement]
        public TemperatureAndUnit Temperature
        {
            get => temperature;
            set
            {
                if (temperature != value)
                {
                    RaisePropertyChangingEvent("Temperature", true);
                    temperature = value;
                    RaisePropertyChangedEvent("Temperature", true);
                }
            }
        }

        /// <summary>
        /// The pressure, like the temperature, is passed to every export as its raw string and
        /// unit.
        /// </summary>
        [Category("Operating Conditions")]
        [Description("Evaporator Pressure")]
        [Hookable]
        [Recordable]
        [InvalidateOnChanged]
        [CycadElement]
        public PressureAndUnit Pressure
        {
            get => pressure;
            set
            {
                if (pressure != value)
                {
                    RaisePropertyChangingEvent("Pressure", true);
                    pressure = value;
                    RaisePropertyChangedEvent("Pressure", true);
                }
            }
        }

        /// <summary>
        /// Defaults to Isothermal. Its enum name is written twice to XML, once in ParameterList and
        /// once in EnergyBalanceList.
        /// </summary>
        [Category("EnergyBalance")]
        [CycadElement]
        public eEnergyBalance EnergyBalance
        {
            get => energyBalance;
            set
            {
                if (energyBalance != value)
                {
                    RaisePropertyChangingEvent("EnergyBalance");
                    energyBalance = value;

                    RaisePropertyChangedEvent("EnergyBalance");
                }
            }
        }

        /// <summary>
        /// ProcessDesignCriteria adds an "Evaporation Rate" row only when this rate parses to a
        /// non-zero number.
        /// </summary>
        [Category("Calculation")]
        [CycadElement]
        public EvaporationRateAndUnit EvaporationRate
        {
            get => evaporationRate;
            set
            {
                if (evaporationRate != value)
                {
                    RaisePropertyChangingEvent("EvaporationRate");
                    evaporationRate = value;

                    RaisePropertyChangedEvent("EvaporationRate");
                }
            }
        }

        /// <summary>
        /// The EnergyRate string and its unit go to XML as "Heat Duty" and into the last column of
        /// EquipmentList.
        /// </summary>
        [Category("EnergyBalance")]
        [CycadElement]
        public EnergyRateAndUnit HeatTransferDuty
        {
            get => heatTransferDuty;
            set
            {
                if (heatTransferDuty != value)
                {
                    RaisePropertyChangingEvent("HeatTransferDuty");
                    heatTransferDuty = value;

                    RaisePropertyChangedEvent("HeatTransferDuty");
                }
            }
        }

        /// <summary>
        /// Written to XML as "Volume Utilisation", using its Percentage and Unit.
        /// </summary>
        [Category("Vessel")]
        [Description("Percentage of the total volume that is active")]
        public ValueAndPercentage VolumeUtilisation
        {
            get => volumeUtilisation;
            set
            {
                if (volumeUtilisation != value)
                {
                    RaisePropertyChangingEvent("VolumeUtilisation");
                    volumeUtilisation = value;

                    RaisePropertyChangedEvent("VolumeUtilisation");
                }
            }
        }

        public void XmlProcessUnit(XmlNode node, XmlDocument doc)
        {
            // All new elements come from node.OwnerDocument, so param can be appended to node at
            // the end.
            XmlElement param = node.OwnerDocument.CreateElement("ParameterList");
            CycadXml cX = new CycadXml();
            // Tag and type come first. The type uses the processType field, not the ProcessType
            // getter.
            cX.AppendXmlNode(param, "EquipmentTag", equipmentTag);
            cX.AppendXmlNode(param, "Type", processType);
            // The XML child order below is the order readers of ParameterList will see. Energy
            // Balance is written both here and in EnergyBalanceList.
            cX.AppendXmlParameterUtilNode(param, "Volume", Volume.Volume, Volume.Unit, Volume.VolumeLiquid);
            cX.AppendXmlParameterNode(param, "Temperature", Temperature.Temperature, Temperature.Unit);
            cX.AppendXmlParameterNode(param, "Pressure", Pressure.Pressure, Pressure.Unit);
            cX.AppendXmlParameterNode(param, "Volume Utilisation", VolumeUtilisation.Percentage
                , VolumeUtilisation.Unit);
            cX.AppendXmlParameterNode(param, "Energy Balance", energyBalance.ToString(), "");
            cX.AppendXmlParameterNode(param, "Steam Efficiency", steamEconomy.ToString(), "");
            cX.AppendXmlParameterNode(param, "Model", evaporatorModel.ToString(), "");
            // A new EvaporationRateAndUnit serves only as the writer. The element's own
            // evaporationRate is passed in and written under param. HeatTransfer and EnergyLoss
            // below follow the same pattern.
            EvaporationRateAndUnit evorate = new EvaporationRateAndUnit();
            evorate.XmlWriteEvaporation(evaporationRate, param);

            // The energy-balance group is filled completely before it is attached to param. It
            // therefore sits after the evaporation rate and before the reactions.
            XmlElement utnode = param.OwnerDocument.CreateElement("EnergyBalanceList");
            cX.AppendXmlParameterNode(utnode, "Energy Balance", energyBalance.ToString(), "");
            cX.AppendXmlParameterNode(utnode, "Heat Duty", heatTransferDuty.EnergyRate,
                heatTransferDuty.Unit);

            HeatTransfer ht = new HeatTransfer();
            ht.XmlHeatTransfer(heatTransfer, utnode);

            EnergyLoss hlx = new EnergyLoss();
            hlx.XmlHeatLoss(heatloss, utnode);

            param.AppendChild(utnode);
            // reactionExtList is dereferenced without a check. After loading an older file it is
            // the initialised list, but a newer file whose stored object is not a ReactionExtList
            // leaves it null and this throws.
            reactionExtList.XmlWriteReactions(param);
            // ParameterList is attached to the caller's node only after all its children have been
            // added.
            node.AppendChild(param);
        }

        /// <summary>
        /// This writes one spreadsheet row starting at the column after col: type, volume,
        /// temperature, pressure, volume to unit, design volume, material, mass to unit, mass from
        /// unit, their difference (from minus to), and heat duty. The returned row is the same row
        /// that was passed in.
        /// </summary>
        public int EquipmentList(int row, int col, SheetView shv)
        {
            // Example: col = 0 fills columns 1 to 11 of the row: type in 1, volume in 2, and so
            // on, with heat duty in 11.
            int col1 = col;
            int row1 = row;
            col1++;
            // An empty equipment type is replaced permanently by the process type, which is then
            // saved with the element.
            if (equipmentType == "")
                equipmentType = processType;
            shv.Cells[row1, col1].Text = equipmentType;
            col1++;
            shv.Cells[row1, col1].Text = Volume.Volume + ", " + Volume.Unit;
            col1++;
            shv.Cells[row1, col1].Text = Temperature.Temperature + ", " + Temperature.Unit;
            col1++;
            shv.Cells[row1, col1].Text = Pressure.Pressure + ", " + Pressure.Unit;
            col1++;
            shv.Cells[row1, col1].Text = VolumeToUnit();
            col1++;
            shv.Cells[row1, col1].Text = VolumeDesignToUnit();
            col1++;
            shv.Cells[row1, col1].Text = MaterialsOfConstruction.ToString();
            // The three mass columns are numeric cells shown to 4 decimal places, so the sheet can
            // calculate with them. The other columns are plain text.
            double decl1 = 0, decl2 = 0;
            int decl = 4;
            NumberCellType set = new NumberCellType();
            set.DecimalPlaces = decl;
            col1++;
            decl1 = MassToUnit();
            shv.Cells[row1, col1].Value = MassToUnit();
            shv.Cells[row1, col1].CellType = set;
            col1++;
            decl2 = MassFromUnit();
            shv.Cells[row1, col1].Value = decl2;
            shv.Cells[row1, col1].CellType = set;
            col1++;
            // Example: 10.0 to the unit and 9.5 from it gives -0.5 in the difference column.
            shv.Cells[row1, col1].Value = decl2 - decl1;
            shv.Cells[row1, col1].CellType = set;
            col1++;
            // Heat duty is joined with a space, while the earlier text columns use a comma and a
            // space.
            shv.Cells[row1, col1].Text = heatTransferDuty.EnergyRate + " " + heatTransferDuty.Unit;
            return row1;
        }

        private double MassToUnit()
        {
            // A new MassAndEnergyFlowsProcessUnit is made for every call, and this element is
            // passed in. Each report column therefore reflects the flows at the time it is
            // written.
            MassAndEnergyFlowsProcessUnit masc = new MassAndEnergyFlowsProcessUnit();
            double per = masc.MassToUnit(this);
            return per;
        }

        private double MassFromUnit()
        {
            MassAndEnergyFlowsProcessUnit masc = new MassAndEnergyFlowsProcessUnit();
            double mass = masc.MassFromUnit(this);
            return mass;
        }

        private string VolumeToUnit()
        {
            MassAndEnergyFlowsProcessUnit vtm = new MassAndEnergyFlowsProcessUnit();
            int decDisplayMass = 2;
            // The format string is "{0:f2}". Example: 12.3456 becomes "12.35", followed by a
            // comma, a space and the volume units.
            string strMass = "{0:f" + decDisplayMass.ToString() + "}";
            double mass = vtm.VolumeToUnit(this);
            string strMassUnit = vtm.ProcessStreamVolumeUnits();
            return string.Format(strMass, mass) + ", " + strMassUnit;
        }

        private string VolumeDesignToUnit()
        {
            // Same formatting as VolumeToUnit, applied to the design volume.
            MassAndEnergyFlowsProcessUnit vtm = new MassAndEnergyFlowsProcessUnit();
            int decDisplayMass = 2;
            string strMass = "{0:f" + decDisplayMass.ToString() + "}";
            double mass = vtm.VolumeDesignToUnit(this);
            string strMassUnit = vtm.ProcessStreamVolumeUnits();
            return string.Format(strMass, mass) + ", " + strMassUnit;
        }

        /// <summary>
        /// Labels go in column 1, values in column 3 and units in column 4. The returned row is one
        /// past the last row written, reactions included.
        /// </summary>
        public int ProcessDesignCriteria(int row, SheetView pdc)
        {
            // Example: row = 5 writes Type to Heat Duty on rows 5 to 12, and Evaporation Rate on
            // row 13 when it is non-zero. The reaction writer then starts from the last of those
            // rows.
            int pdc1 = 0;
            pdc1 = row;
            if (equipmentType == "")
                equipmentType = processType;
            pdc.Cells[pdc1, 1].Text = "Type";
            pdc.Cells[pdc1, 3].Text = equipmentType;
            pdc1++;
            pdc.Cells[pdc1, 1].Text = "Number of units";
            pdc.Cells[pdc1, 3].Text = numberOf.ToString();
            pdc1++;
            pdc.Cells[pdc1, 1].Text = "Energy Balance";
            pdc.Cells[pdc1, 3].Text = EnergyBalance.ToString();
            pdc1++;
            pdc.Cells[pdc1, 1].Text = "Volume";
            // Double.Parse throws on an empty or non-numeric volume string. A value of exactly
            // zero is shown as "NA".
            if (Double.Parse(Volume.Volume) != 0)
                pdc.Cells[pdc1, 3].Text = Volume.Volume;
            else pdc.Cells[pdc1, 3].Text = "NA";
            pdc.Cells[pdc1, 4].Text = Volume.Unit;
            pdc1++;
            pdc.Cells[pdc1, 1].Text = "Temperature";
            pdc.Cells[pdc1, 3].Text = Temperature.Temperature;
            pdc.Cells[pdc1, 4].Text = Temperature.Unit;
            pdc1++;
            pdc.Cells[pdc1, 1].Text = "Pressure";
            pdc.Cells[pdc1, 3].Text = Pressure.Pressure;
            pdc.Cells[pdc1, 4].Text = Pressure.Unit;
            pdc1++;
            pdc.Cells[pdc1, 1].Text = "Steam Efficiency";
            pdc.Cells[pdc1, 3].Text = steamEconomy.ToString();
            pdc.Cells[pdc1, 4].Text = "t Water Evaporated/t Steam";
            pdc1++;
            pdc.Cells[pdc1, 1].Text = "Heat Duty";
            pdc.Cells[pdc1, 3].Text = HeatTransferDuty.EnergyRate;
            pdc.Cells[pdc1, 4].Text = HeatTransferDuty.Unit;
            double rate;
            // A rate that cannot be parsed becomes 0, and its row is then left out.
            double.TryParse(evaporationRate.EvaporationRate, out rate);
            if (rate != 0.0)
            {
                pdc1++;
                pdc.Cells[pdc1, 1].Text = "Evaporation Rate";
                pdc.Cells[pdc1, 3].Text = evaporationRate.EvaporationRate;
                pdc.Cells[pdc1, 4].Text = evaporationRate.Unit;
            }

            // Left alignment is applied to every row written so far, including the optional
            // evaporation rate row.
            for (int pdc2 = row; pdc2 <= pdc1; pdc2++)
            {
                pdc.Cells[pdc2, 3].HorizontalAlignment = CellHorizontalAlignment.Left;
                pdc.Cells[pdc2, 4].HorizontalAlignment = CellHorizontalAlignment.Left;
            }

            // The reaction writer receives the last row index written so far, and its result is
            // advanced by one before returning.
            pdc1 = reactionExtList.WriteReactionsPDC(pdc1, pdc, reactionExtList.ReactionList);
            pdc1++;

            return pdc1;
        }

        public override bool CanEditText()
        {
            // Returning false stops in-place text editing on the drawing, so Text changes only
            // through the property.
            return false;
        }

        /// <summary>
        /// Field initialisers also act as the defaults for fields that older archives do not
        /// contain.
        /// </summary>
        private bool active = true;
        /// <summary>
        /// Holds the text that the Reactions property displays.
        /// </summary>
        private string reactions = "Reactions";

        private ArrayList reactionList = new ArrayList();

        private ReactionExtList reactionExtList = new ReactionExtList();
        private ArrayList componentsList = new ArrayList();
        private ArrayList selectedList = new ArrayList();

        private VolumeAndUnit volume = new VolumeAndUnit();
        private TemperatureAndUnit temperature = new TemperatureAndUnit();
        private PressureAndUnit pressure = new PressureAndUnit();
        /// <summary>
        /// Isothermal is the balance a new element starts with. Loading replaces it from the stored
        /// int.
        /// </summary>
        private eEnergyBalance energyBalance = eEnergyBalance.Isothermal;
        private ValueAndPercentage volumeUtilisation = new ValueAndPercentage();
        private EvaporationRateAndUnit evaporationRate = new EvaporationRateAndUnit();

        private eEvaporatorModel evaporatorModel = eEvaporatorModel.EvaporationRate;
        private eReactorModel reactorModel = eReactorModel.Extent;

        private EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit();
        private EnergyLoss heatloss = new EnergyLoss();
        private HeatTransfer heatTransfer = new HeatTransfer();
        /// <summary>
        /// New elements start as MildSteel, and EquipmentList writes its enum name.
        /// </summary>
        private eVesselMaterialsOfConstruction materialsOfConstruction = eVesselMaterialsOfConstruction.MildSteel;
        private TemperatureAndUnit boilingPointRise = new TemperatureAndUnit();
        private double steamEconomy;

        /// <summary>
        /// The inlet and outlet are anchored at the left and right centres.
        /// PositionConnectionPoints shifts both by a third of the height.
        /// </summary>
        private ConnectionPoint input1 =
            new ConnectionPoint(ConnectionPointType.In, ElementPointPositionType.LeftCenter, "Inlet");

        private ConnectionPoint output1 = new ConnectionPoint(ConnectionPointType.Out,
            ElementPointPositionType.RightCenter, "Outlet");

        /// <summary>
        /// The vapour outlet is anchored at the top-left corner, and no offset is set for it in
        /// this class.
        /// </summary>
        private ConnectionPoint gasOut = new ConnectionPoint(ConnectionPointType.Out,
            ElementPointPositionType.TopLeftCorner, "Vapour");

        /// <summary>
        /// Restored from the archive and kept apart from ConnectionPoints. The designer constructor
        /// creates it empty.
        /// </summary>
        private ConnectionPointCollection heatTransferPoints;
        /// <summary>
        /// Both heat-transfer points are anchored at Top. Their horizontal placement comes entirely
        /// from PositionCoils or PositionJacket.
        /// </summary>
        private HeatTransferPoint heatTransferPtIn = new HeatTransferPoint(ConnectionPointType.In,
            ElementPointPositionType.Top, "Heat Transfer Inlet");

        private HeatTransferPoint heatTransferPtOut = new HeatTransferPoint(ConnectionPointType.Out,
            ElementPointPositionType.Top, "Heat Transfer Outlet");

        /// <summary>
        /// Anchored at the bottom-left corner. It is put into designPoints by the designer
        /// constructor and into ConnectionPoints by OnAddToDiagram.
        /// </summary>
        private DesignPoint designpt = new DesignPoint(ConnectionPointType.In, ElementPointPositionType.BottomLeftCorner,
            "Design Point");

        private ConnectionPointCollection designPoints;
        /// <summary>
        /// -1 marks a unit that has not yet been assigned an ID.
        /// </summary>
        private int processUnitID = -1;
        private string processType = "";
        private string equipmentTag = "";
        private string equipmentDescription = "";
        private string equipmentType = "";
        private eDesignMode designMode = eDesignMode.Design;

        /// <summary>
        /// The initial tag location is only a placeholder. OnAddToDiagram replaces it on the first
        /// add, and loading replaces it from the archive.
        /// </summary>
        private Point2D pTagControlPointLocation =
            new Point2D(0.5, 0.5, MeasurementUnitType.Inch);

        /// <summary>
        /// Created on the first BuildControlPoints call and reused afterwards, so reference
        /// comparisons with it stay valid.
        /// </summary>
        private ControlPoint pTagControlPoint;
        private int numberOf = 1;

        /// <summary>
        /// This starts as the default Point2D and is set when the element is added to a diagram
        /// or read.
        /// </summary>
        private Point2D pTagControlPointOffset;

        #region Constructors

        /// <summary>
        /// Only the designer constructor registers designpt in designPoints. The inlet, outlet and
        /// vapour points are added later, in OnAddToDiagram.
        /// </summary>
        public Evaporator()
        {
            MeasurementUnit weight = new MeasurementUnit(0.5, MeasurementUnitType.Millimeter);
            // New elements get a 0.5 mm outline weight. Elements loaded from an archive do not run
            // this line.
            Style.OutlineProperties.Weight = new LineWeight(weight);

            heatTransferPoints = new ConnectionPointCollection(this);
            designPoints = new ConnectionPointCollection(this);
            if (DesignPoints.Count == 0)
            {
                designPoints.Add(designpt);
            }

            // The rise starts as "0.0", so a new element never holds an empty rise.
            boilingPointRise.Temperature = "0.0";
        }

        #endregion

        #region Element Serialization

        /// <summary>
        ///     Serializes the object info part for the element.
        /// </summary>
        [Description("Serializes the object info part for the element.")]
        protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
        {
            // Base data is written first, matching DeserializeObjectInfo, which reads the base
            // part before the version.
            base.SerializeObjectInfo(archive);

            // Any new field must be appended after the last write and the version raised, with a
            // matching version-guarded read added at the end of DeserializeObjectInfo.
            archive.WriteVersion(2, 0, 0, 4);

            archive.WriteObject(reactionExtList);
            archive.WriteObject(volume);
            archive.WriteObject(temperature);
            archive.WriteObject(pressure);
            archive.WriteObject(volumeUtilisation);
            // Enums are stored as ints, so renumbering any of these enums would change the meaning
            // of saved files.
            archive.Write((int)energyBalance);
            archive.Write((int)evaporatorModel);
            archive.Write((int)reactorModel);
            archive.Write((int)designMode);
            archive.Write(processUnitID);
            archive.Write(equipmentTag);
            archive.Write(equipmentDescription);
            archive.Write(processType);
            archive.WriteObject(heatTransferDuty);
            archive.WriteObject(evaporationRate);
            archive.Write((int)materialsOfConstruction);

            // A null collection is written as a count of 0 so the reader always finds an integer
            // count before any points.
            if (heatTransferPoints == null)
                archive.Write((int)0);
            else
            {
                archive.Write(heatTransferPoints.Count);
                // Each item is written with an as-cast, so an item of another type in the
                // collection would be written as null.
                for (int i = 0; i < heatTransferPoints.Count; i++)
                    archive.WriteObject(heatTransferPoints[i] as HeatTransferPoint);
            }

            if (designPoints == null)
                archive.Write((int)0);
            else
            {
                archive.Write(designPoints.Count);
                for (int i = 0; i < designPoints.Count; i++)
                    archive.WriteObject(designPoints[i] as DesignPoint);
            }

            archive.WriteObject(designpt);
            // Only the tag location is stored. DeserializeObjectInfo rebuilds the offset from it
            // and the bounding box.
            DomSerializationHelper.WritePoint2D(archive, pTagControlPointLocation);
            archive.WriteObject(heatloss);
            archive.WriteObject(heatTransfer);
            archive.Write(steamEconomy);
            archive.WriteObject(boilingPointRise);
            // These four trailing writes line up with the version-guarded reads at the end of
            // DeserializeObjectInfo, in the same order.
            archive.Write(numberOf);
            archive.Write(drawAsBlock);
            archive.Write(equipmentType);
            archive.Write(active);
        }

        /// <summary>
        ///     Deserializes the object info part for the element.
        /// </summary>
        [Description("Deserializes the object info part for the element.")]
        protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
        {
            base.DeserializeObjectInfo(archive);

            // The current format version is passed to ReadVersion. The stored version it returns
            // decides which optional blocks are read.
            int version = archive.ReadVersion(
                2, 0, 0, 4);
            if (version < DottedVersion.BuildVersion(
                    2, 0, 0, 0))
            {
                int hu = archive.ReadInt32();
                for (int i = 0; i < hu; i++)
                {
                    reactionExtList.ReactionList.Add(archive.ReadObject() as Reaction);
                }
            }
            else
            {
                reactionExtList = archive.ReadObject() as ReactionExtList;
            }

            // The read order below must match the write order in SerializeObjectInfo field for
            // field; inserting or reordering a field here without doing the same there shifts
            // every later read.
            volume = archive.ReadObject() as VolumeAndUnit;
            temperature = archive.ReadObject() as TemperatureAndUnit;
            pressure = archive.ReadObject() as PressureAndUnit;
            volumeUtilisation = archive.ReadObject() as ValueAndPercentage;
            energyBalance = (eEnergyBalance)archive.ReadInt32();
            evaporatorModel = (eEvaporatorModel)archive.ReadInt32();
            reactorModel = (eReactorModel)archive.ReadInt32();
            designMode = (eDesignMode)archive.ReadInt32();
            processUnitID = archive.ReadInt32();
            equipmentTag = archive.ReadString();
            equipmentDescription = archive.ReadString();
            processType = archive.ReadString();
            heatTransferDuty = archive.ReadObject() as EnergyRateAndUnit;
            evaporationRate = archive.ReadObject() as EvaporationRateAndUnit;
            materialsOfConstruction = (eVesselMaterialsOfConstruction)archive.ReadInt32();
            int no = 0;
            // The count written by SerializeObjectInfo comes before the points, and is 0 when the
            // collection was null at save time.
            no = archive.ReadInt32();
            // The collection is created only when points follow; a count of 0 leaves a null
            // collection null.
            if ((heatTransferPoints == null) && (no > 0))
                heatTransferPoints = new ConnectionPointCollection(this);

            if (heatTransferPoints != null)
            {
                for (int i = 0; i < no; i++)
                {
                    HeatTransferPoint htp1 = archive.ReadObject() as HeatTransferPoint;
                    if (heatTransferPoints != null)
                        heatTransferPoints.Add(htp1);
                }
            }

            // The restored heat transfer points are the ones the redraw moves and removes.
            foreach (ConnectionPoint cp in ConnectionPoints)
                if (cp is HeatTransferPoint && cp.Type == ConnectionPointType.In)
                    heatTransferPtIn = (HeatTransferPoint)cp;
                else if (cp is HeatTransferPoint)
                    heatTransferPtOut = (HeatTransferPoint)cp;

            no = 0;
            // The design-point count is read the same way as the heat-transfer count: a collection
            // is created only when the count is above zero.
            no = archive.ReadInt32();
            if ((designPoints == null) && (no > 0))
                designPoints = new ConnectionPointCollection(this);
            if (designPoints != null)
            {
                for (int i = 0; i < no; i++)
                {
                    // Each design point read here also overwrites designpt, but the separate
                    // designpt object read right after the loop replaces it again, so designpt
                    // ends up as the last object in the stream.
                    designpt = archive.ReadObject() as DesignPoint;
                    if (designPoints != null)
                        designPoints.Add(designpt);
                }
            }

            designpt = archive.ReadObject() as DesignPoint;
            pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
            // The tag's offset is not written: it is taken back from the place read, from the
            // centre OnSizePositionChanged places it from.
            pTagControlPointOffset = new Point2D(pTagControlPointLocation - BoundingRectangle.Center);
            // These four objects follow the tag location in the stream, in the same order as the
            // writes.
            heatloss = archive.ReadObject() as EnergyLoss;
            heatTransfer = archive.ReadObject() as HeatTransfer;
            steamEconomy = archive.ReadDouble();
            boilingPointRise = archive.ReadObject() as TemperatureAndUnit;
            // Trailing fields were appended one per format revision, so each is read only when the
            // stored version is newer than the revision that introduced it; older files keep the
            // field initialiser defaults (numberOf 1, drawAsBlock false, equipmentType empty,
            // active true).
            if (version > DottedVersion.BuildVersion(
                    1, 0, 0, 0))
                numberOf = archive.ReadInt32();
            if (version > DottedVersion.BuildVersion(
                    1, 0, 0, 2))
                drawAsBlock = archive.ReadBoolean();
            if (version > DottedVersion.BuildVersion(
                    1, 0, 0, 3))
                equipmentType = archive.ReadString();
            if (version > DottedVersion.BuildVersion(
                    1, 0, 0, 4))
                active = archive.ReadBoolean();
        }

        #endregion

        #region Cloning

        protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
        {
            // The base class copies its own data first. The values below then overwrite the copy's
            // evaporator-specific fields.
            base.CloneInternals(shallowCopy, resetNontransferableData);

            // A clone of another type gets only the base-class data.
            if (!(shallowCopy is Evaporator))
                return;
            (shallowCopy as Evaporator).reactionExtList =
                (ReactionExtList)reactionExtList.Clone();
            (shallowCopy as Evaporator).Volume = (VolumeAndUnit)Volume.Clone();
            (shallowCopy as Evaporator).Temperature = (TemperatureAndUnit)Temperature.Clone();
            (shallowCopy as Evaporator).Pressure = (PressureAndUnit)Pressure.Clone();
            (shallowCopy as Evaporator).VolumeUtilisation = (ValueAndPercentage)VolumeUtilisation.Clone();
            (shallowCopy as Evaporator).EnergyBalance = energyBalance;
            (shallowCopy as Evaporator).EvaporatorModel = evaporatorModel;
            (shallowCopy as Evaporator).reactorModel = reactorModel;
            (shallowCopy as Evaporator).designMode = designMode;
            (shallowCopy as Evaporator).equipmentTag = equipmentTag;
            (shallowCopy as Evaporator).equipmentDescription = equipmentDescription;
            (shallowCopy as Evaporator).ProcessType = processType;
            (shallowCopy as Evaporator).heatTransferDuty = (EnergyRateAndUnit)heatTransferDuty.Clone();
            (shallowCopy as Evaporator).Style = (Style)Style.Clone();
            (shallowCopy as Evaporator).Size = Size;
            (shallowCopy as Evaporator).heatloss = (EnergyLoss)heatloss.Clone();
            (shallowCopy as Evaporator).HeatTransfer = (HeatTransfer)heatTransfer.Clone();
            (shallowCopy as Evaporator).BoilingPointRise = (TemperatureAndUnit)boilingPointRise.Clone();
            (shallowCopy as Evaporator).EvaporationRate = (EvaporationRateAndUnit)evaporationRate.Clone();
            (shallowCopy as Evaporator).steamEconomy = steamEconomy;
            (shallowCopy as Evaporator).EquipmentType = equipmentType;
            (shallowCopy as Evaporator).MaterialsOfConstruction = materialsOfConstruction;
            (shallowCopy as Evaporator).NumberOf = numberOf;
            (shallowCopy as Evaporator).DrawAsBlock = drawAsBlock;
            (shallowCopy as Evaporator).pTagControlPointLocation = pTagControlPointLocation;
            (shallowCopy as Evaporator).pTagControlPointOffset = pTagControlPointOffset;
        }

        #endregion
    }
}
