/*
 * Defines a dam symbol for a process flow diagram as a kind of separator element. It exposes
 * tailings, run-off and evaporation connection points and one tailings-moisture parameter. When
 * the element joins a diagram, OnAddToDiagram swaps the inherited outlet, separated and wash-water
 * points for these three, then colours and places all points. Later size or position changes
 * re-run the placement. The moisture value travels with the element through serialization, cloning
 * and the XML parameter list, and drawing traces a dam profile scaled from the bounding rectangle.
 */
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.Serialization;
using DorvoTec;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Xml;


namespace CycadProcessPFDLibrary
{
    /// <summary>
    /// Registered as the "Dam1" element type in the "PFD Library" group, with a type converter for
    /// its property display.
    /// </summary>
    [CustomElementType("Dam1", "Alex", "PFD Library")]
    [TypeConverter(typeof(DorvoTec.CycadElementTypeConverter))]
    class Dam1 : SeparatorBase, IProcessUnit, IControllerPointContainer, IDataPointContainer, IDesignPointContainer, IProcessUnitResults, IProcessUnitDynamic
    {
        /// <summary>
        /// Created with every instance but attached to the element only in OnAddToDiagram, and only
        /// when no point named "Tailings" is present yet.
        /// </summary>
        public ConnectionPoint tailingsOut = new IxdaLio.CycadDOM.ConnectionPoint(ConnectionPointType.CONNECTIONPOINTTYPE_INPUTOUTPUT, ElementPointPositionType.ELEMENTPOINTPOSITIONTYPE_FIXED, "Tailings");

        //Tailings Moisture
        private ValueAndPercentage tailingsMoisture = new ValueAndPercentage();
       
        /// <summary>
        /// Added lazily in OnAddToDiagram like the tailings point, and placed near the top toward
        /// the right by PositionConnectionPoints.
        /// </summary>
        public ConnectionPoint runOff = new IxdaLio.CycadDOM.ConnectionPoint(ConnectionPointType.CONNECTIONPOINTTYPE_INPUTOUTPUT, ElementPointPositionType.ELEMENTPOINTPOSITIONTYPE_FIXED, "Run Off");

        /// <summary>
        /// Placed on the left edge by PositionConnectionPoints, at the same offset given to any
        /// "Vent" point.
        /// </summary>
        public ConnectionPoint evapRate = new IxdaLio.CycadDOM.ConnectionPoint(ConnectionPointType.CONNECTIONPOINTTYPE_INPUTOUTPUT, ElementPointPositionType.ELEMENTPOINTPOSITIONTYPE_FIXED, "Evaporation");

        /// <summary>
        /// New instances start 7 length units wide by 1 high. OnAddToDiagram replaces this with 1
        /// by 7 only if the size is still in pixel units at that point.
        /// </summary>
        public Dam1()
        {
            Size = new Size2D(new MeasurementUnit(7, MeasurementUnitType.MEASUREMENTUNITTYPE_LENGTH), new MeasurementUnit(1, MeasurementUnitType.MEASUREMENTUNITTYPE_LENGTH));
        }

        #region BaseObject Serialize/Deserialize

        /// <summary>
        /// Used when the element is read back from an archive; the moisture field is filled in
        /// DeserializeObjectInfo, not here.
        /// </summary>
        [Description("Constructor.")]
        protected Dam1(StructuredDeserializationArchive archive)
          : base(archive)
        {
        }

        [Description("Serializes the object info part for the element.")]
        protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
        {
            base.SerializeObjectInfo(archive);
            // The version written here must match the one DeserializeObjectInfo reads, and the
            // moisture object must follow it. Any new field has to be written and read in the same
            // position on both sides.
            archive.WriteVersion(1, 0, 0, 1);
            //Tailings Moisture
            archive.WriteObject(tailingsMoisture);
        }

        [Description("Deserializes the object info part for the element.")]
        protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
        {
            base.DeserializeObjectInfo(archive);
            // Reads the base part, then the version marker, then the moisture, mirroring
            // SerializeObjectInfo step for step.
            archive.ReadVersion(1, 0, 0, 1);
            // The as cast yields null when the stored object is of some other type.
            tailingsMoisture = archive.ReadObject() as ValueAndPercentage;
        }

        #endregion

        /// <summary>
        /// Copies internal fields.
        /// </summary>
        /// <param name="shallowCopy">The shallow copy. This is a reference to its abstract base class object during the clone operation.
        /// The concrete copy may be obtained by casting it to the concrete object type this object returns.</param>
        /// <param name="resetNontransferableData">Indicates whether non-transferable data should be reset. Typically
        /// when a copy has been applied to a diagram part, the data is often defined to become non-transferable.
        /// When users copy/paste the diagram part, the latter part may have values in this non-transferable data. If true,
        /// the non-transferable data should be reset in the pasted object. This is recommended to ensure correct behavior.</param>
        protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
        {
            // The base copies inherited state first. The copy then gets the result of
            // tailingsMoisture.Clone() instead of this element's own reference. A copy that is not
            // a Dam1 is left exactly as the base made it.
            base.CloneInternals(shallowCopy, resetNontransferableData);
            if (!(shallowCopy is Dam1))
            {
                return;
            }
            //Tailings Moisture
            ((Dam1)shallowCopy).tailingsMoisture = tailingsMoisture.Clone() as ValueAndPercentage;
        }


        protected override void DrawShape(IRenderEngine engine)
        {
            // The bounding rectangle is filled before the base shape is drawn, so the base drawing
            // and the symbol are painted over that fill.
            using (Style tempStyle = new Style())
            {
                this.Style.CopyValue(tempStyle);
                tempStyle.FillProperties.Color = System.Drawing.Color.White;
                Rendering.FillGeometryPrimitive(engine, this.BoundingRectangle);
            }

            base.DrawShape(engine);
            // The dam outline is drawn only when ElePicture has no image; with an image set, the
            // symbol is skipped.
            if (ElePicture.Image == null)
            {
                DrawSymbol(engine);
            }
        }

        /// <summary>
        /// Builds the symbol from sixteen points placed at fixed fractions of the bounding
        /// rectangle's width and height, so it scales with the element.
        /// </summary>
        private void DrawSymbol(IRenderEngine engine)
        {
            Point2D basePoint = new Point2D(this.BoundingRectangle.Left, this.BoundingRectangle.Top);
            MeasurementUnit width = new MeasurementUnit();
            width = this.BoundingRectangle.Width;
            MeasurementUnit height = new MeasurementUnit();
            height = this.BoundingRectangle.Height;

            Point2D p1 = new Point2D();
            Point2D p2 = new Point2D();
            Point2D p3 = new Point2D();
            Point2D p4 = new Point2D();
            Point2D p5 = new Point2D();
            Point2D p6 = new Point2D();
            Point2D p7 = new Point2D();
            Point2D p8 = new Point2D();
            Point2D p9 = new Point2D();
            Point2D p10 = new Point2D();
            Point2D p11 = new Point2D();
            Point2D p12 = new Point2D();
            Point2D p13 = new Point2D();
            Point2D p14 = new Point2D();
            Point2D p15 = new Point2D();
            Point2D p16 = new Point2D();


            // Every point is basePoint plus a fraction of width and height. For the 7 by 1 default
            // size, p5 lands 1.7325 right of the left edge and 0.75 below the top.
            p1.X = basePoint.X;
            p1.Y = basePoint.Y + height / 2;

            p2.X = basePoint.X + width * 0.075;
            p2.Y = basePoint.Y + height / 2;

            p3.X = basePoint.X + width * 0.1;
            p3.Y = basePoint.Y + 0;

            p4.X = basePoint.X + width * 0.185;
            p4.Y = basePoint.Y + 0;

            p5.X = basePoint.X + width * 0.2475;
            p5.Y = basePoint.Y + height * 0.75;

            p6.X = basePoint.X + width * 0.70;
            p6.Y = basePoint.Y + height * 0.90;

            p7.X = basePoint.X + width * 0.775;
            p7.Y = basePoint.Y + height * 0.1;

            p8.X = basePoint.X + width * 0.860;
            p8.Y = basePoint.Y + height * 0.1;

            p9.X = basePoint.X + width * 0.910;
            p9.Y = basePoint.Y + height;

            p10.X = basePoint.X + width;
            p10.Y = basePoint.Y + height;

            p11.X = basePoint.X + width * 0.25;
            p11.Y = basePoint.Y + height * 0.35;

            p12.X = basePoint.X + width * 0.725;
            p12.Y = basePoint.Y + height * 0.35;

            p13.X = basePoint.X + width * 0.3;
            p13.Y = basePoint.Y + height * 0.45;

            p14.X = basePoint.X + width * 0.7;
            p14.Y = basePoint.Y + height * 0.45;

            p15.X = basePoint.X + width * 0.205;
            p15.Y = basePoint.Y + height * 0.25;

            p16.X = basePoint.X + width * 0.76;
            p16.Y = basePoint.Y + height * 0.25;

            // Lines l1 to l9 chain p1 through p10 end to end, from the middle of the left edge to
            // the bottom-right corner, forming the profile. Lines l10 to l12 are separate
            // horizontal lines across the middle.
            Line l1 = new Line(p1, p2);
            Line l2 = new Line(p2, p3);
            Line l3 = new Line(p3, p4);
            Line l4 = new Line(p4, p5);
            Line l5 = new Line(p5, p6);
            Line l6 = new Line(p6, p7);
            Line l7 = new Line(p7, p8);
            Line l8 = new Line(p8, p9);
            Line l9 = new Line(p9, p10);

            Line l10 = new Line(p11, p12);
            Line l11 = new Line(p13, p14);
            Line l12 = new Line(p15, p16);


            // Only the nine profile lines go into the polyspline, so the fill and its outline
            // cover just that shape.
            Polyspline poly = new Polyspline();
            poly.AddToTail(l1);
            poly.AddToTail(l2);
            poly.AddToTail(l3);
            poly.AddToTail(l4);
            poly.AddToTail(l5);
            poly.AddToTail(l6);
            poly.AddToTail(l7);
            poly.AddToTail(l8);
            poly.AddToTail(l9);


            Rendering.FillGeometryPrimitive(engine, poly);
            Rendering.DrawGeometryPrimitive(engine, poly);

            // l12, the highest of the three horizontal lines at a quarter of the height, is drawn
            // before the dotted style is set.
            Rendering.DrawGeometryPrimitive(engine, l12);

            // The two lower horizontal lines, at 35 and 45 percent of the height, are drawn after
            // the dotted style is set on the graphics.
            using (Style dotLine = new Style())
            {
                dotLine.OutlineProperties = Style.OutlineProperties;
                dotLine.OutlineProperties.DashStyle = LineDashStyle.LINEDASHSTYLE_DOT;
                engine.Graphics.SetStyle(dotLine);

                Rendering.DrawGeometryPrimitive(engine, l10);
                Rendering.DrawGeometryPrimitive(engine, l11);
            }

        }

        /// <summary>
        /// Runs the base handling first. It then turns a model-based length size back into plain
        /// length units before placing the connection points against the new bounding rectangle.
        /// </summary>
        protected override void OnSizePositionChanged(EventArgs e)
        {
            base.OnSizePositionChanged(e);

            if (this.Size.GetUnitType() == MeasurementUnitType.MEASUREMENTUNITTYPE_MODELBASEDLENGTH)
            {
                Size.SetUnitType(MeasurementUnitType.MEASUREMENTUNITTYPE_LENGTH);
            }
            PositionConnectionPoints();
        }

        /// <summary>
        /// The base runs first, so the name checks below see the inherited points. Each add is
        /// guarded by a name check, so a repeated call adds no duplicate points.
        /// </summary>
        protected override void OnAddToDiagram(Document document)
        {
            base.OnAddToDiagram(document);

            if (this.Size.GetUnitType() == MeasurementUnitType.Pixel)
            {
                // This size is 1 wide and 7 high, which is the opposite of the 7 by 1 size set in
                // the public constructor. It only applies while the size is still in pixels
                // (not sized yet).
                Size = new Size2D(new MeasurementUnit(1, MeasurementUnitType.MEASUREMENTUNITTYPE_LENGTH), new MeasurementUnit(7, MeasurementUnitType.MEASUREMENTUNITTYPE_LENGTH));

            }

            if (!(ConnectionPoints.Contains("Tailings")))
            {
                ConnectionPoints.Add(tailingsOut);
            }

            if (!(ConnectionPoints.Contains("Run Off")))
            {
                ConnectionPoints.Add(runOff);
            }

            // The dam drops the inherited outlet, separated and wash-water points when they are
            // present. The inlet, and any vent, stays.
            if (ConnectionPoints.Contains("Outlet"))
            {
                ConnectionPoints.Remove(output1);
            }
            if (ConnectionPoints.Contains("Separated"))
            {
                ConnectionPoints.Remove(outputA);
            }
            if (ConnectionPoints.Contains("Wash Water"))
            {
                ConnectionPoints.Remove(inputA);
            }

            if (!(ConnectionPoints.Contains("Evaporation")))
            {
                ConnectionPoints.Add(evapRate);
            }

            // Colouring comes before positioning, and both run after all adds and removes so they
            // handle the final set of points.
            ColorConnectionPoints();
            PositionConnectionPoints();
        }

        /// <summary>
        /// Does nothing unless an "Inlet" point exists; in block mode it hands over to the block
        /// layout and returns. Offsets are computed from width and height only, not from Left or
        /// Top, so they are relative to the element.
        /// </summary>
        protected override void PositionConnectionPoints()
        {
            if (ConnectionPoints.Contains("Inlet"))
            {
                if (DrawAsBlock)
                {
                    PositionConnectionPointsDrawAsABlock();
                    return;
                }

                Point2D point;
                point = new Point2D();


                if (ConnectionPoints.Contains("Inlet"))
                {
                    // With the 7 by 1 default size, the inlet offset is (2.1, 0.25) and run-off is
                    // (4.9, 0.25), both near the top of the shape.
                    point.X = (BoundingRectangle.Right - BoundingRectangle.Left) * 0.30;
                    point.Y = (BoundingRectangle.Bottom - BoundingRectangle.Top) * 0.25;
                    ConnectionPoints["Inlet"].PositionType = ElementPointPositionType.ELEMENTPOINTPOSITIONTYPE_UNCONSTRAINED;
                    ConnectionPoints["Inlet"].Offset = point;
                }

                if (ConnectionPoints.Contains("Run Off"))
                {
                    point.X = (BoundingRectangle.Right - BoundingRectangle.Left) * 0.7;
                    point.Y = (BoundingRectangle.Bottom - BoundingRectangle.Top) * 0.25;
                    ConnectionPoints["Run Off"].PositionType = ElementPointPositionType.ELEMENTPOINTPOSITIONTYPE_UNCONSTRAINED;
                    ConnectionPoints["Run Off"].Offset = point;
                }
                if (ConnectionPoints.Contains("Evaporation"))
                {

                    // Evaporation and Vent both get offset (0, a quarter of the height) with the
                    // left-constrained position type, so they coincide on the left edge if both
                    // exist.
                    point.X = (BoundingRectangle.Right - BoundingRectangle.Left) * 0.0;
                    point.Y = (BoundingRectangle.Bottom - BoundingRectangle.Top) * 0.25;
                    ConnectionPoints["Evaporation"].PositionType = ElementPointPositionType.ELEMENTPOINTPOSITIONTYPE_UNCONSTRAINED_LEFT;
                    ConnectionPoints["Evaporation"].Offset = point;
                }

                if (ConnectionPoints.Contains("Vent"))
                {

                    point.X = (BoundingRectangle.Right - BoundingRectangle.Left) * 0.0;
                    point.Y = (BoundingRectangle.Bottom - BoundingRectangle.Top) * 0.25;
                    ConnectionPoints["Vent"].PositionType = ElementPointPositionType.ELEMENTPOINTPOSITIONTYPE_UNCONSTRAINED_LEFT;
                    ConnectionPoints["Vent"].Offset = point;
                }

                if (ConnectionPoints.Contains("Tailings"))
                {

                    // For a 7 by 1 size this gives (5.6, 0.75), on the lower right toward the low
                    // end of the profile.
                    point.X = (BoundingRectangle.Right - BoundingRectangle.Left) * 0.80;
                    point.Y = (BoundingRectangle.Bottom - BoundingRectangle.Top) * 0.75;
                    ConnectionPoints["Tailings"].PositionType = ElementPointPositionType.ELEMENTPOINTPOSITIONTYPE_UNCONSTRAINED;
                    ConnectionPoints["Tailings"].Offset = point;
                }

            }

        }


        #region Public Properties

        /// <summary>
        /// Shown under the Calculation category; it is also written to the archive, copied on clone
        /// and emitted as an XML parameter.
        /// </summary>
        [Description("The moisture of the tailings.")]
        [CycadElement]
        [Category("Calculation")]
        public ValueAndPercentage TailingsMoisture
        {
            get { return tailingsMoisture; }
            set
            {
                // Events fire only when the new value differs by the != operator. The changing
                // event is raised before the field is replaced and the changed event after it.
                if (tailingsMoisture != value)
                {
                    RaisePropertyChangingEvent("Tailings Moisture");
                    tailingsMoisture = value;
                    RaisePropertyChangedEvent("Tailings Moisture");
                }
            }
        }

        #endregion


        #region XML

        /// <summary>
        /// The base runs first. The moisture is then appended to the ParameterList child of node as
        /// a parameter named "Tailings Moisture", with its percentage and unit.
        /// </summary>
        public override void XmlProcessUnit(XmlNode node, XmlDocument doc)
        {
            base.XmlProcessUnit(node, doc);

            CycadXml cycadXml = new CycadXml();
            XmlNode ParameterList = node.SelectSingleNode("ParameterList");
            cycadXml.AppendXmlParameterNode(ParameterList, "Tailings Moisture", tailingsMoisture.Percentage, tailingsMoisture.Unit);

        }
        #endregion

    }
}
