/*
 * Represents a filter as a diagram symbol that also carries the unit's process data: cake
 * moisture, wash water ratio, reactions, equipment text and the stream attached to its Cake
 * outlet. Property setters raise changing and changed events and repaint. SerializeObjectInfo and
 * DeserializeObjectInfo move the same fields in the same order, with later fields gated by
 * version. The equipment tag is drawn at a control point whose place is kept as an offset from the
 * bounding box centre; OnAddToDiagram, OnSizePositionChanged, MoveElementPointCallback and
 * DrawText all share that offset. Connecting the Cake outlet to a process stream stores that
 * stream's ID, and the XML and spreadsheet methods export the stored data together with flows
 * computed by MassAndEnergyFlowsProcessUnit.
 */
using System;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using System.Xml;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;



namespace DorvoTec
{
	/// <summary>
	/// The attributes give the element its library entry and property-grid type conversion; the
	/// class adds process data and its own drawing to the base diagram element.
	/// </summary>
	[IxdaLio.CycadDOM.Library.CustomElementType("Filter VC", "Jordan", "Old Library")]
	[System.ComponentModel.TypeConverter(typeof(CycadElementTypeConverter))]
    [System.ComponentModel.Description("FilterVC")]
    [CycadElement("ProcessUnit")]
    public class FilterVC : Custom2DElement, IProcessUnit, IDesignPointContainer
    {
        private bool active = true;			// True if the unit is to be calculated
        private ReactionExtList reactionExtList = new ReactionExtList();
        private string reactions = "Reactions";
        /// <summary>
        /// Cake moisture with its percentage and unit, read by XmlProcessUnit; each copy gets its
        /// own clone.
        /// </summary>
        private ValueAndPercentage cakeMoisture = new ValueAndPercentage();
        private double washWaterRatio;
        /// <summary>
        /// ID of the process stream plugged into the Cake outlet. OnConnectedToPlugPoint sets it,
        /// and disconnecting that outlet sets it to -1; it starts at 0.
        /// </summary>
        private int streamOut;
        private int processUnitID = -1;		// ProcessUnit id

        /// <summary>
        /// The four points are added to ConnectionPoints in OnAddToDiagram. Their names matter,
        /// since the connect and disconnect handlers match the name Cake, and DrawShape resets
        /// their offsets on each draw.
        /// </summary>
        private ConnectionPoint input1 = new ConnectionPoint(ConnectionPointType.In, ElementPointPositionType.TopLeft, "Feed");
        private ConnectionPoint input2 = new ConnectionPoint(ConnectionPointType.In, ElementPointPositionType.TopCenter, "Wash Water");
        private ConnectionPoint output1 = new ConnectionPoint(ConnectionPointType.Out, ElementPointPositionType.BottomLeft, "Filtrate");
        private ConnectionPoint output2 = new ConnectionPoint(ConnectionPointType.Out, ElementPointPositionType.BottomRight, "Cake");
        private IxdaLio.CycadDOM.ConnectionPointCollection designPoints;
        /// <summary>
        /// Design point at the centroid, added as the fifth connection point.
        /// </summary>
        private DesignPoint designpt = new DesignPoint(ConnectionPointType.In, ElementPointPositionType.Centroid, "Design Point");

        private string equipmentTag = "";
        private string equipmentDescription = "";
        private string equipmentType = "";
        private System.Collections.ArrayList componentsList = new System.Collections.ArrayList();
        /// <summary>
        /// Yellow control point for the equipment tag, made once by BuildControlPoints and compared
        /// by reference in the element-point callbacks.
        /// </summary>
        private IxdaLio.CycadDOM.ControlPoint pTagControlPoint;
        /// <summary>
        /// Tag position in world coordinates. OnAddToDiagram replaces this initial value, and
        /// OnSizePositionChanged rebuilds it from the centre plus pTagControlPointOffset.
        /// </summary>
        private IxdaLio.CycadDOM.Geometry2D.Point2D pTagControlPointLocation = new IxdaLio.CycadDOM.Geometry2D.Point2D(0.5, 0.5, IxdaLio.CycadDOM.Measurement.MeasurementUnitType.Inch);
        /// <summary>
        /// Tag offset from the bounding box centre. It starts as the default point, which
        /// OnAddToDiagram treats as not yet set.
        /// </summary>
        private IxdaLio.CycadDOM.Geometry2D.Point2D pTagControlPointOffset;
        private int numberOf = 1;


        /// <summary>
        /// Constructor.
        /// </summary>
        public FilterVC()
            : base()
        {
            // Outline weight of 0.75 point for new elements; the archive constructor leaves this
            // out.
            IxdaLio.CycadDOM.Measurement.MeasurementUnit unit = new IxdaLio.CycadDOM.Measurement.MeasurementUnit(0.75, IxdaLio.CycadDOM.Measurement.MeasurementUnitType.Point);
            this.Style.OutlineProperties.Weight = new IxdaLio.CycadDOM.LineWeight(unit);

        }
        /// <summary>
        /// Constructor.
        /// </summary>
        protected FilterVC(StructuredDeserializationArchive archive) : base(archive)
        {
        }

		/// <summary>
		/// Serializes the object info part for the element.
		/// </summary>
		protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
		{
			// The writes below must match DeserializeObjectInfo read for read. A new field goes at
			// the end, with a higher version here and a matching gate in the read.
			base.SerializeObjectInfo (archive);
            archive.WriteVersion(2, 0, 0, 4);
            archive.Write(this.processUnitID);					// 1.0

            archive.WriteObject(this.cakeMoisture);
            archive.Write(this.streamOut);	// 1.0

            archive.Write(this.washWaterRatio);					// 1.0

            IxdaLio.CycadDOM.DomSerializationHelper.WritePoint2D(archive, this.pTagControlPointLocation);	// 1.0
            archive.Write(this.numberOf);				//1.1
            archive.Write(this.equipmentType);			//1.2

            archive.Write(this.active);					// 2.0

            archive.WriteObject(this.reactionExtList);
            archive.Write(this.equipmentTag);						// 2.0.0.4
            archive.Write(this.equipmentDescription);				// 2.0.0.4
		}
		
		/// <summary>
		/// Deserializes the object info part for the element.
		/// </summary>
		protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
		{
			base.DeserializeObjectInfo (archive);

			int version = archive.ReadVersion(2, 0, 0, 4);
            this.processUnitID = archive.ReadInt32();						// 1.0
            // The `as` cast yields null if the stored object is not a ValueAndPercentage;
            // XmlProcessUnit and CloneInternals dereference this field without a check.
            this.cakeMoisture = archive.ReadObject() as ValueAndPercentage;
            this.streamOut = archive.ReadInt32();						// 1.0
            this.washWaterRatio = archive.ReadDouble();						// 1.0

            this.pTagControlPointLocation = IxdaLio.CycadDOM.DomSerializationHelper.ReadPoint2D(archive);	// 1.0
            // The tag's offset is not written: it is taken back from the place read, from the
            // centre OnSizePositionChanged places the tag from.
            this.pTagControlPointOffset = new Point2D(this.pTagControlPointLocation - this.BoundingRectangle.Center);
            if (version > DottedVersion.BuildVersion(1, 0, 0, 0))
            {
                this.numberOf = archive.ReadInt32();				//1.1
            }
            if (version > DottedVersion.BuildVersion(1, 0, 0, 1))
            {
                this.equipmentType = archive.ReadString();			//1.2
            }

            if (version > IxdaLio.Serialization.DottedVersion.BuildVersion(1, 0, 0, 2))
            {
                this.active = archive.ReadBoolean();					// 2.0
            }

            if (version > DottedVersion.BuildVersion(1, 0, 0, 3))
            {
                // As with cake moisture, a stored object of another type leaves the list null.
                this.reactionExtList = archive.ReadObject() as ReactionExtList;
            }
            if (version > DottedVersion.BuildVersion(2, 0, 0, 3))
            {
                this.equipmentTag = archive.ReadString();					// 2.0.0.4
                this.equipmentDescription = archive.ReadString();		// 2.0.0.4
            }
        }
        #region Properties

        /// <summary>
        /// Visibility
        /// </summary>
        [System.ComponentModel.Description("Visibility")]
        [System.ComponentModel.Category("Appearance")]
        [Hookable(true)]
        [Recordable(true)]
        [System.ComponentModel.MergableProperty(false)]
        [CycadElement]
        public new bool Visible
        {
            get { return base.Visible; }
            // Hides the base property to add grid attributes. The setter acts only on a real
            // change: it raises changing, stores, repaints and raises changed, in that order.
            // Style, Size, Opacity and PinPoint follow the same pattern.
            set
            {
                if (this.Visible != value)
                {
                    base.RaisePropertyChangingEvent("Visible", false);
                    base.Visible = value;
                    this.Invalidate();
                    base.RaisePropertyChangedEvent("Visible", false);
                }
            }
        }

        /// <summary>
        /// Style
        /// </summary>
        [System.ComponentModel.Description("Style")]
        [System.ComponentModel.Category("Appearance")]
        [CycadElement]
        public new Style Style
        {
            get { return base.Style; }
            set
            {
                if (this.Style != value)
                {
                    base.RaisePropertyChangingEvent("Style", true);
                    base.Style = value;
                    this.Invalidate();
                    base.RaisePropertyChangedEvent("Style", true);
                }
            }
        }

        /// <summary>
        /// Layers
        /// </summary>
        [System.ComponentModel.Description("Set the layer to which this drawing element belongs.")]
        [System.ComponentModel.Category("Appearance")]
        [CycadElement]
        public new ElementLayerCollection Layers
        {
            get { return base.Layers; }
        }

        /// <summary>
        /// Size
        /// </summary>
        [System.ComponentModel.Description("Size")]
        [System.ComponentModel.Category("Appearance")]
        [CycadElement]
        public new Size2D Size
        {
            get { return base.Size; }
            set
            {
                if (this.Size != value)
                {
                    base.RaisePropertyChangingEvent("Size", false);
                    base.Size = value;
                    this.Invalidate();
                    base.RaisePropertyChangedEvent("Size", false);
                }
            }
        }

        /// <summary>
        /// Opacity
        /// </summary>
        [System.ComponentModel.Description("Opacity")]
        [System.ComponentModel.Category("Appearance")]
        [CycadElement]
        public new float Opacity
        {
            get { return base.Opacity; }
            set
            {
                if (this.Opacity != value)
                {
                    base.RaisePropertyChangingEvent("Opacity", false);
                    base.Opacity = value;
                    this.Invalidate();
                    base.RaisePropertyChangedEvent("Opacity", false);
                }
            }
        }

        /// <summary>
        /// Pinpoint
        /// </summary>
        [System.ComponentModel.Description("Pinpoint")]
        [System.ComponentModel.Category("Appearance")]
        [CycadElement]
        public new ElementPinPoint PinPoint
        {
            get { return base.PinPoint; }
            set
            {
                if (this.PinPoint != value)
                {
                    base.RaisePropertyChangingEvent("Pinpoint", false);
                    base.PinPoint = value;
                    this.Invalidate();
                    base.RaisePropertyChangedEvent("Pinpoint", false);
                }
            }
        }

        /// <summary>
        /// Kept only in memory: it is not written by SerializeObjectInfo, not read back, and not
        /// set by CloneInternals.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public System.Collections.ArrayList ComponentsList
        {
            get { return this.componentsList; }
            set { this.componentsList = value; }
        }
        [System.ComponentModel.Browsable(false)]
        public override string FriendlyTypeName
        {
            get { return "FilterVC"; }
        }

        [System.ComponentModel.Browsable(false)]
        public override string Description
        {
            get { return "FilterVC"; }
        }

        [System.ComponentModel.Description("Set whether the unit is to be calculated.")]
        [System.ComponentModel.Category("Calculation")]
        [CycadElement]

        public bool Active
        {
            get { return this.active; }
            set
            {
                if (this.active != value)
                {
                    base.RaisePropertyChangingEvent("Active");
                    this.active = value;
                    base.RaisePropertyChangedEvent("Active");
                }
            }
        }


        /// <summary>
        /// Has no setter and always returns the text held in reactions; the row exists to open
        /// UIReactionEventEditor from the grid.
        /// </summary>
        [System.ComponentModel.Editor(typeof(UIReactionEventEditor), typeof(UITypeEditor))]

        public string Reactions
        {
            get { return this.reactions; }
        }

        [System.ComponentModel.Browsable(false)]
        public ReactionExtList ReactionList
        {

            // Returns the stored list in both branches; it is null only if it was set to null or
            // read back as null.
            get
            {
                if (this.reactionExtList != null)
                {
                    return this.reactionExtList;
                }
                else return null;
               

            }

            set
            {
                if (this.reactionExtList != value)
                {
                    base.RaisePropertyChangingEvent("ReactionList", true);
                    this.reactionExtList = value;
                    base.RaisePropertyChangedEvent("ReactionList", true);
                }
            }
        }


        [System.ComponentModel.Description("ID the the currect unit.")]
        [System.ComponentModel.Browsable(false)]
        [CycadElement]
        public int ProcessUnitID
        {
            // Stays -1 until a caller sets it; the setter raises no events and does not repaint.
            get
            {
                return this.processUnitID;
            }
            set
            {
                if (this.processUnitID != value)
                {
                    this.processUnitID = value;
                }
            }
        }

        /// <summary>
        /// Null until a caller sets it; the setter raises no events.
        /// </summary>
        [System.ComponentModel.Category("Process Unit")]
        public IxdaLio.CycadDOM.ConnectionPointCollection DesignPoints
        {
            get { return this.designPoints; }
            set
            {
                if (this.DesignPoints != value)
                {
                    this.designPoints = value;
                }
            }
        }

        /// <summary>
        /// Replacing designpt after OnAddToDiagram leaves the old object in ConnectionPoints, since
        /// that collection received the original instance.
        /// </summary>
        public DesignPoint DesignPoint
        {
            get { return designpt; }
            set
            {
                designpt = value;
            }
        }

        [CycadElement]
        [System.ComponentModel.Category("Process Unit")]
        [System.ComponentModel.Description("The number of pieces of equipment that is represented by this symbol.")]
        public int NumberOf
        {
            get { return this.numberOf; }
            // Raises both events even when the value is unchanged, and does not repaint.
            set
            {
                base.RaisePropertyChangingEvent("NumberOf", false);
                this.numberOf = value;
                base.RaisePropertyChangedEvent("NumberOf", false);
            }
        }

        [System.ComponentModel.Description("The fraction of the feed stream that reports to the Output1 stream.")]
        [CycadElement]

        public ValueAndPercentage CakeMoisture
        {
            get { return this.cakeMoisture; }
            set
            {
                if (this.cakeMoisture != value)
                {
                    base.RaisePropertyChangingEvent("Solids");
                    this.cakeMoisture = value;
                    base.RaisePropertyChangedEvent("Solids");
                }
            }
        }

        [System.ComponentModel.Description("The ratio of wash water to the feed solids.")]
        [CycadElement]
        public double WashWaterRatio
        {
            // XmlProcessUnit exports this value as the Wash Water Ratio parameter.
            get { return this.washWaterRatio; }
            set
            {
                if (this.washWaterRatio != value)
                {
                    base.RaisePropertyChangingEvent("Wash");
                    this.washWaterRatio = value;
                    base.RaisePropertyChangedEvent("Wash");
                }
            }
        }


        [System.ComponentModel.Description("The Output stream number!")]
        [CycadElement]
        [System.ComponentModel.ReadOnly(true)]
        public int StreamOut1
        {
            // Read-only in the grid. The connect and disconnect handlers keep the value, and
            // XmlProcessUnit exports it as the Solids Stream parameter.
            get
            {
                return this.streamOut;
            }
            set
            {
                if (this.streamOut != value)
                {
                    this.streamOut = value;
                }
            }
        }
        #endregion


        #region customized cps
        [CycadElement]
        [System.ComponentModel.Description("Sets the values for the Connection Points.")]
        [InvalidateOnChanged(true)]
        public new ConnectionPointCollection ConnectionPoints
        {
            // Re-exposes the base collection with grid attributes; OnAddToDiagram fills it when it
            // is empty.
            get { return base.ConnectionPoints; }
        }


        #endregion
        #region equipment specs

        [CycadElement]
        [System.ComponentModel.Category("Process Unit")]
        [System.ComponentModel.Description("Gets or sets the ProcessUnitID value.")]
       
        [System.ComponentModel.Editor(typeof(IxdaLio.CycadDOM.Design.MultilineTextEditor), typeof(UITypeEditor))]
        public string EquipmentTag
        {
            get
            {
                return equipmentTag;
            }
            // Repaints because DrawText draws this text at the tag control point. A tag that is
            // empty or a single space is not drawn, and no property events are raised.
            set
            {
                if (equipmentTag != value)
                {
                    equipmentTag = value;
                    Invalidate();
                }
            }
        }

        [System.ComponentModel.Category("Process Unit")]
        [System.ComponentModel.Description("A description of the equipment.")]
        [CycadElement]
        [System.ComponentModel.Editor(typeof(IxdaLio.CycadDOM.Design.MultilineTextEditor), typeof(UITypeEditor))]
        public string EquipmentDescription
        {
            get
            {
                return equipmentDescription;
            }
            // Repaints on change although DrawText does not use this text; it raises no property
            // events.
            set
            {
                if (equipmentDescription != value)
                {
                    equipmentDescription = value;
                    Invalidate();
                }
            }
        }


        [System.ComponentModel.Category("Process Unit")]
        [System.ComponentModel.Description("The type, model or additional name of the equipment.")]
        [CycadElement]
        [System.ComponentModel.Editor(typeof(IxdaLio.CycadDOM.Design.MultilineTextEditor), typeof(UITypeEditor))]
        public string EquipmentType
        {
            get
            {
                return equipmentType;
            }
            // CloneInternals assigns through this setter, so a copy repaints if its type differs.
            set
            {
                if (equipmentType != value)
                {
                    equipmentType = value;
                    Invalidate();
                }
            }
        }
        [System.ComponentModel.ReadOnly(true)]
        [System.ComponentModel.Category("Process Unit")]
        [System.ComponentModel.Description("Position of the TagControlPoint")]
        public IxdaLio.CycadDOM.Geometry2D.Point2D EquipmentTagControlPoint
        {
            get
            {
                
                return pTagControlPointLocation;
            }
            // Wraps the change in both property and size/position events. Only the location is
            // stored here, not pTagControlPointOffset, so a caller that wants the tag to hold its
            // place through a later resize must also set the offset, as MoveElementPointCallback
            // does.
            set
            {
                IxdaLio.CycadDOM.Geometry2D.Point2D p = value;
                if (pTagControlPointLocation != p)
                {
                    RaisePropertyChangingEvent("pTagControlPoint");
                    RaiseSizePositionChangingEvent();
                    pTagControlPointLocation = p;
                    RaiseSizePositionChangedEvent();
                    RaisePropertyChangedEvent("pTagControlPoint");
                }
            }
        }
        #endregion

        /// <summary>
        /// Creates the tag point on the first call only and adds that same instance to every
        /// collection built, so the reference checks in the callbacks keep matching it. The Custom
        /// position with an empty point leaves its place to the location callback below.
        /// </summary>
        protected override ControlPointCollection BuildControlPoints()
        {
            // create and add a control point to the base class's collection
            ControlPointCollection control_points = base.BuildControlPoints();

            if (pTagControlPoint == null)
            {
                pTagControlPoint = new ControlPoint(ElementPointPositionType.Custom, Point2DExtended.Empty);
                pTagControlPoint.FillColor = System.Drawing.Color.Yellow;


            }
            control_points.Add(pTagControlPoint);
            return control_points;
        }

        public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
        {
            // Only the tag point is handled here; every other point goes to the base.
            if (elementPoint == pTagControlPoint)
            {
                return true;
            }

            return base.GetElementPointCallbackSupported(elementPoint);
        }

        public override Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
        {
            if (elementPoint == pTagControlPoint)
            {
                return pTagControlPointLocation;
            }

            return base.GetElementPointLocationCallback(elementPoint);
        }

        /// <summary>
        /// Allows every point to move and leaves the offset as it was passed.
        /// </summary>
        public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset)
        {
            return true;
        }

        public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
        {

            // Moves the tag by the drag and keeps the offset in step with it, setting the offset
            // before the location. Example: with the centre at (2.25, 1.25) and the tag at (2.25,
            // 3.125), a drag of (0.5, 0) moves the tag to (2.75, 3.125) and sets the offset to
            // (0.5, 1.875). Other points are ignored, and the base is not called.
            if (elementPoint == pTagControlPoint)
            {
                // The value is read into p and written back through the property, so the setter's
                // events fire.
                IxdaLio.CycadDOM.Geometry2D.Point2D p = this.EquipmentTagControlPoint;
                p.Offset(offset);
                pTagControlPointOffset.X = p.X - this.BoundingRectangle.Center.X;
                pTagControlPointOffset.Y = p.Y - this.BoundingRectangle.Center.Y;
                EquipmentTagControlPoint = p;
            }

        }

        protected override void OnAddToDiagram(Document document)
        {
            base.OnAddToDiagram(document);

            // Adds the points only when the collection is empty, so adding the element to a
            // diagram again does not add them twice. The order is Feed, Wash Water, Filtrate,
            // Cake, Design Point.
            if (this.ConnectionPoints.Count == 0)
            {
                ConnectionPoints.Add(input1);
                ConnectionPoints.Add(input2);
                ConnectionPoints.Add(output1);
                ConnectionPoints.Add(output2);
                ConnectionPoints.Add(designpt);


            }
            //position the control point
            Point2D cp = BoundingRectangle.Center;
            // While no offset is stored, places the tag three quarters of the height below the
            // centre; for a 2.5 inch high symbol that is 1.875 inches below. A stored offset (a
            // copy's, or one dragged before) is kept.
            if (pTagControlPointOffset == new Point2D())
                pTagControlPointOffset.Y = BoundingRectangle.Height / 2.0 * 1.5;
            // The tag location is the centre plus the offset, the same rule OnSizePositionChanged
            // applies.
            cp.Offset(pTagControlPointOffset);
            pTagControlPointLocation = cp;
            PositionConnectionPoints();
        }

        protected override void OnSizePositionChanged(System.EventArgs e)
        {
            base.OnSizePositionChanged(e);

            // A size measured in pixels is replaced by 4.5 by 2.5 inches. base.Size is set
            // directly, so the Size property's events and repaint are skipped.
            if (this.Size.GetUnitType() == MeasurementUnitType.Pixel)
            {
                base.Size = new Size2D(new IxdaLio.CycadDOM.Measurement.MeasurementUnit(4.5, MeasurementUnitType.Inch),
                    new IxdaLio.CycadDOM.Measurement.MeasurementUnit(2.5, MeasurementUnitType.Inch));
            }

            // Keeps the tag at its offset from the new centre. For a 4.5 by 2.5 inch box at the
            // origin, the centre (2.25, 1.25) plus the offset (0, 1.875) puts the tag at (2.25,
            // 3.125).
            Point2D cp = new Point2D(BoundingRectangle.Center.X, BoundingRectangle.Center.Y);
            cp.X += pTagControlPointOffset.X;
            cp.Y += pTagControlPointOffset.Y;

            pTagControlPointLocation = cp;

        }



        private void PositionConnectionPoints()
        {
        }

        public void XmlProcessUnit(XmlNode node, XmlDocument doc)
        {
            CycadXml CXml = new CycadXml();
            // Builds one ParameterList element from the node's owner document, fills it, and
            // appends it to node only after all parameters and reactions are in it.
            XmlElement xmlNode = node.OwnerDocument.CreateElement("ParameterList");
            // Cake moisture is written as its percentage, with its unit.
            CXml.AppendXmlParameterNode(xmlNode, "Cake Moisture", this.cakeMoisture.Percentage, this.cakeMoisture.Unit);
            // The stream ID as text; it reads -1 after the Cake outlet has been disconnected.
            CXml.AppendXmlParameterNode(xmlNode, "Solids Stream", this.streamOut.ToString(), "");
            // ToString follows the current culture, so the written decimal mark depends on it.
            CXml.AppendXmlParameterNode(xmlNode, "Wash Water Ratio", this.washWaterRatio.ToString(), "");
            // reactionExtList must not be null here.
            this.reactionExtList.XmlWriteReactions(xmlNode);

            node.AppendChild(xmlNode);

        }

        public int EquipmentList(int row, int col, FarPoint.Win.Spread.SheetView shv)
        {
            // Writes one row, starting five columns right of col, and returns the same row index.
            // Columns: col+5 volume, col+6 design volume, col+8 mass to the unit, col+9 mass from
            // the unit, col+10 balance, col+11 a fixed 0.0. col+7 and the first five columns are
            // left untouched.
            int column = col; int r = row;

            #region equipment specs
            column++;
            column++;
            column++;
            column++;
            column++;
            shv.Cells[r, column].Text = VolumeToUnit();
            column++;
            shv.Cells[r, column].Text = VolumeDesignToUnit();
            column++;
            double mtu = 0; double mfu = 0; double mboalance = 0;
            NumberCellType dfunit = new NumberCellType();
            dfunit.DecimalPlaces = 4;
            column++;
            mtu = MassToUnit();
            shv.Cells[r, column].Value = MassToUnit();
            shv.Cells[r, column].CellType = dfunit;
            column++;
            mfu = MassFromUnit();
            shv.Cells[r, column].Value = mfu;
            shv.Cells[r, column].CellType = dfunit;
            column++;
            // The balance is from minus to: 12.5 from and 12.0 to give 0.5, shown to four
            // decimals.
            mboalance = mfu - mtu;
            shv.Cells[r, column].Value = mboalance;
            shv.Cells[r, column].CellType = dfunit;
            column++;
            shv.Cells[r, column].Text = "0.0";
            #endregion
            return r;
        }

        private double MassToUnit()
        {
            // Each helper builds a fresh MassAndEnergyFlowsProcessUnit and passes this element to
            // it.
            MassAndEnergyFlowsProcessUnit mp = new MassAndEnergyFlowsProcessUnit();

            return mp.MassToUnit((Custom2DElement)this);
        }
        private double MassFromUnit()
        {
            MassAndEnergyFlowsProcessUnit mp = new MassAndEnergyFlowsProcessUnit();
            return mp.MassFromUnit(this);
        }


        private string VolumeToUnit()
        {
            MassAndEnergyFlowsProcessUnit mp = new MassAndEnergyFlowsProcessUnit();
            int digits = 2;
            // The format string becomes "{0:f2}", so a value of 3.14159 gives "3.14, " followed by
            // the unit text.
            string strogbvalue = "{0:f" + digits.ToString() + "}";
            double processstreamvalue = mp.VolumeToUnit(this);
            string processstreamunits = mp.ProcessStreamVolumeUnits();
            return string.Format(strogbvalue, processstreamvalue) + ", " + processstreamunits;
        }
        private string VolumeDesignToUnit()
        {
            MassAndEnergyFlowsProcessUnit mp = new MassAndEnergyFlowsProcessUnit();
            int digits = 2;
            string strogbvalue = "{0:f" + digits.ToString() + "}";
            // Same two-decimal format as VolumeToUnit, using the design volume.
            double processstreamvalue = mp.VolumeDesignToUnit(this);
            string processstreamunits = mp.ProcessStreamVolumeUnits();
            return string.Format(strogbvalue, processstreamvalue) + ", " + processstreamunits;
        }

        public int ProcessDesignCriteria(int Row, FarPoint.Win.Spread.SheetView pdc)
        {
            // Starts one row below Row, writes the reactions from there, then adds one to the row
            // WriteReactionsPDC returns; if it returns 14 for a Row of 10, the caller gets 15.
            int r = 0;
            r = Row + 1;

            System.Collections.ArrayList list = new System.Collections.ArrayList();
            // Enumerating ReactionList requires reactionExtList to be non-null.
            foreach (Reaction rs in this.reactionExtList.ReactionList)
            {
                list.Add(rs);
            }
            r = reactionExtList.WriteReactionsPDC(r, pdc, this.reactionExtList.ReactionList);
            r++;
            return r;
        }


        protected override void DrawShape(IxdaLio.CycadDOM.IRenderEngine engine)
        {
            IxdaLio.CycadDOM.Measurement.MeasurementUnit height;
            // height is Bottom minus Top and width is Right minus Left; every point below is a
            // corner plus fractions of these.
            height = BoundingRectangle.Bottom -BoundingRectangle.Top;
            IxdaLio.CycadDOM.Measurement.MeasurementUnit width;
            width = -(BoundingRectangle.Left - BoundingRectangle.Right);
            IxdaLio.CycadDOM.Geometry2D.Point2D p1 = new IxdaLio.CycadDOM.Geometry2D.Point2D();
            // p1 is top-left, p2 top-right, p3 bottom-right and p4 bottom-left.
            p1.Y = BoundingRectangle.Top;
            p1.X = BoundingRectangle.Left;
            IxdaLio.CycadDOM.Geometry2D.Point2D p2 = new IxdaLio.CycadDOM.Geometry2D.Point2D();
            p2.Y = BoundingRectangle.Top;
            p2.X = BoundingRectangle.Right;
            IxdaLio.CycadDOM.Geometry2D.Point2D p3 = new IxdaLio.CycadDOM.Geometry2D.Point2D();
            p3.Y = BoundingRectangle.Bottom;
            p3.X = BoundingRectangle.Right;
            IxdaLio.CycadDOM.Geometry2D.Point2D p4 = new IxdaLio.CycadDOM.Geometry2D.Point2D();
            p4.Y =BoundingRectangle.Bottom;
            p4.X = BoundingRectangle.Left;
            
            // The outer outline runs down the one-third line from the top edge to 0.15 of the
            // height in from the bottom, across to two thirds, slants to the bottom edge at five
            // sixths, slants back to the right edge, then goes up that edge and back along the
            // top. For a 4.5 by 2.5 inch box at the origin, the vertices are (1.5, 0), (1.5,
            // 2.125), (3.0, 2.125), (3.75, 2.5), (4.5, 2.125) and (4.5, 0).
            IxdaLio.CycadDOM.Geometry2D.Polyspline ps = new Polyspline();

            IxdaLio.CycadDOM.Geometry2D.Point2D pps1 = new IxdaLio.CycadDOM.Geometry2D.Point2D();
            IxdaLio.CycadDOM.Geometry2D.Point2D pps2 = new IxdaLio.CycadDOM.Geometry2D.Point2D();
            pps1.X = p1.X+width/3;
            pps1.Y = p1.Y;
            pps2.X = p4.X + width / 3;
            pps2.Y = p4.Y - height * 0.15;
            Line l1 = new Line(pps1, pps2);

            pps1.X = p4.X + width / 3;
            pps1.Y = p4.Y - height * 0.15;
            pps2.X = p4.X + width * 2 / 3;
            pps2.Y = p4.Y - height * 0.15;
            Line l2 = new Line(pps1, pps2);

            pps1.X = p4.X + width * 2 / 3;
            pps1.Y = p4.Y - height * 0.15;
            pps2.X = p4.X + width * 2 / 3 + (width / 6);
            pps2.Y = p4.Y;
            Line l3 = new Line(pps1, pps2);

            pps1.X = p4.X + width * 2 / 3 + (width / 6);
            pps1.Y = p4.Y;
            pps2.X = p3.X ;
            pps2.Y = p3.Y - height * 0.15;
            Line l4 = new Line(pps1, pps2);

            pps1.X = p3.X;
            pps1.Y = p3.Y - height * 0.15;
            pps2.X = p2.X;
            pps2.Y = p2.Y;
            Line l5 = new Line(pps1, pps2);
            pps1.X = p2.X;
            pps1.Y = p2.Y;
            pps2.X = p1.X + width / 3;
            pps2.Y = p1.Y;
            Line l6 = new Line(pps1, pps2);
            ps.AddToTail(l1);
            ps.AddToTail(l2);
            ps.AddToTail(l3);
            ps.AddToTail(l4);
            ps.AddToTail(l5);
            ps.AddToTail(l6);
            ps.CloseFigure(engine);
            // The fill is rendered first, then the outline over it.
            Rendering.FillGeometryPrimitive(engine, ps);
            Rendering.DrawGeometryPrimitive(engine, ps);

            // Inner box on the left third, from 0.15 of the height below the top to 0.3 of the
            // height in from the bottom. For a 2.5 inch height it spans y 0.375 to 1.75 and x 0 to
            // 1.5.
            IxdaLio.CycadDOM.Geometry2D.Point2D p21 = new IxdaLio.CycadDOM.Geometry2D.Point2D();
            IxdaLio.CycadDOM.Geometry2D.Point2D p22 = new IxdaLio.CycadDOM.Geometry2D.Point2D();
            p21.X = p1.X + width / 3;
            p21.Y = p1.Y + height * 0.15;
            p22.X = p1.X;
            p22.Y = p1.Y + (height * 0.15);
            IxdaLio.CycadDOM.Geometry2D.Line l7 = new Line(p21, p22);

            p21.X = p1.X;
            p21.Y = p1.Y + height * 0.15;
            p22.X = p1.X;
            p22.Y = p4.Y - height * 0.15 * 2;
            IxdaLio.CycadDOM.Geometry2D.Line l8 = new Line(p21, p22);
            p21.X = p1.X;
            p21.Y = p4.Y - height * 0.15 * 2;
            p22.X = p1.X + width / 3;
            p22.Y = p4.Y - height * 0.15 * 2;
            IxdaLio.CycadDOM.Geometry2D.Line l9 = new Line(p21, p22);
            p21.X = p1.X + width / 3;
            p21.Y = p4.Y - height * 0.15 * 2;
            p22.X = p1.X + width / 3;
            p22.Y = p1.Y + height * 0.15;
            IxdaLio.CycadDOM.Geometry2D.Line l10 = new Line(p21, p22);
            IxdaLio.CycadDOM.Geometry2D.Polyspline ps1 = new Polyspline();
             ps1.AddToTail(l7);
            ps1.AddToTail(l8);
            ps1.AddToTail(l9);
            ps1.AddToTail(l10);
            ps1.CloseFigure(engine);
            Rendering.FillGeometryPrimitive(engine, ps1);
            Rendering.DrawGeometryPrimitive(engine, ps1);
            IxdaLio.CycadDOM.Geometry2D.Point2D p = new IxdaLio.CycadDOM.Geometry2D.Point2D();
            IxdaLio.CycadDOM.Geometry2D.Point2D p01 = new IxdaLio.CycadDOM.Geometry2D.Point2D();
            IxdaLio.CycadDOM.Geometry2D.Point2D p02 = new IxdaLio.CycadDOM.Geometry2D.Point2D();
            IxdaLio.CycadDOM.Geometry2D.Point2D p03 = new IxdaLio.CycadDOM.Geometry2D.Point2D();

                // Connection point offsets are reset on every draw from the current size, so they
                // follow resizing.
                if (this.input1 != null)
                {
                    p.Y =new IxdaLio.CycadDOM.Measurement.MeasurementUnit(0, MeasurementUnitType.Inch);
                    p.X =new IxdaLio.CycadDOM.Measurement.MeasurementUnit(0, MeasurementUnitType.Inch);
                    // Places Feed on the left edge, halfway down the inner box: 0.15h + 0.55h / 2
                    // = 0.425h, which is 1.0625 inches for h = 2.5; 0.55h is the box height.
                    p.Y = p.Y + height * 0.55 / 2+height*0.15;
                    this.input1.Offset = new IxdaLio.CycadDOM.Geometry2D.Point2DExtended(p);
                }
                if (this.input2 != null)
                {
                    p01.Y =new IxdaLio.CycadDOM.Measurement.MeasurementUnit(0, MeasurementUnitType.Inch);
                    p01.X = new IxdaLio.CycadDOM.Measurement.MeasurementUnit(0, MeasurementUnitType.Inch);
                    // Wash Water only gets its position type here; its offset is not changed.
                    this.input2.PositionType = ElementPointPositionType.TopCenter;
                }
                if (this.output1 != null)
                {
                    p02.Y =new IxdaLio.CycadDOM.Measurement.MeasurementUnit(0, MeasurementUnitType.Inch);
                    p02.X = new IxdaLio.CycadDOM.Measurement.MeasurementUnit(0, MeasurementUnitType.Inch);
                    p02.X = p02.X + width / 3;
                    // Places Filtrate on the one-third line, midway between the inner box bottom
                    // (0.7h) and the ledge (0.85h), at 0.775h. With position type TopLeft, that
                    // gives (1.5, 1.9375) for a 4.5 by 2.5 inch box.
                    p02.Y =p02.Y + height * 0.55 + height * 0.15 + height * 0.15 / 2;
                    this.output1.PositionType = ElementPointPositionType.TopLeft;
                    this.output1.Offset = new IxdaLio.CycadDOM.Geometry2D.Point2DExtended(p02);
                }
                if (this.output2 != null)
                {
                    p03.Y = new IxdaLio.CycadDOM.Measurement.MeasurementUnit(0, MeasurementUnitType.Inch);
                    p03.X = new IxdaLio.CycadDOM.Measurement.MeasurementUnit(0, MeasurementUnitType.Inch);
                    // Places Cake at the bottom point of the outline, five sixths across, which is
                    // 3.75 inches for a 4.5 inch width, with position type BottomLeft.
                    p03.X = p03.X + width * 2 / 3 + width / 6;
                    this.output2.Offset = new IxdaLio.CycadDOM.Geometry2D.Point2DExtended(p03);
                    this.output2.PositionType = ElementPointPositionType.BottomLeft;
                }
        }
        protected override void DrawText(IxdaLio.CycadDOM.IRenderEngine engine)
        {
            // A tag that is empty or a single space is not drawn.
            if (this.equipmentTag != "" && this.equipmentTag != " " )
            {
                RotateTag(engine);
            }
        }

        private void RotateTag(IxdaLio.CycadDOM.IRenderEngine engine)
        {
            // Draws the tag centred on EquipmentTagControlPoint in the element's font, boxed by a
            // 0.5 point outline of its measured rectangle. The rotation is 0 degrees about the tag
            // centre, so the text stays upright. The graphics state is saved before the transform
            // and restored after drawing.
            System.Drawing.Font atdfont = null;
            using (IxdaLio.CycadDOM.Style textStyle = new IxdaLio.CycadDOM.Style())

            {
                textStyle.TextProperties.VerticalAlignment = IxdaLio.CycadDOM.VerticalAlignment.Top;
                textStyle.TextProperties.HorizontalAlignment = System.Drawing.StringAlignment.Near;
                textStyle. OutlineProperties.Weight = IxdaLio.CycadDOM.LineWeight.Thin;
                // The font is copied from the element style and disposed when the drawing ends.
                using (atdfont = new System.Drawing.Font(this.Style.TextProperties.Font.Name, this.Style.TextProperties.Font.Size, this.Style.TextProperties.Font.Style))
                {
                    textStyle.TextProperties.Font = atdfont;
                    engine.Graphics.SetStyle(textStyle);
                    IxdaLio.CycadDOM.IRenderGraphics graphics = engine.Graphics;
                    IxdaLio.CycadDOM.Geometry2D.ParagraphText atdtag;
                    atdtag = new IxdaLio.CycadDOM.Geometry2D.ParagraphText("", IxdaLio.CycadDOM.Geometry2D.Rectangle2D.Empty);
                    atdtag.Text = this.equipmentTag;
                    IxdaLio.CycadDOM.Geometry2D.Size2D sAtdTagSize = IxdaLio.CycadDOM.Rendering.MeasureString(engine, this.equipmentTag);
                    // Centres the measured size on the tag point: a 1.0 by 0.2 inch tag at (2.25,
                    // 3.125) gets a box with left 1.75 and top 3.025.
                    atdtag.BoundingRectangle = new IxdaLio.CycadDOM.Geometry2D.Rectangle2D(this.EquipmentTagControlPoint.X - sAtdTagSize.Width / 2, this.EquipmentTagControlPoint.Y - sAtdTagSize.Height / 2, sAtdTagSize.Width, sAtdTagSize.Height);


                    IxdaLio.CycadDOM.Measurement.Angle angle = new Angle(0, AngleUnitType.Degree);
                    IxdaLio.CycadDOM.IRenderGraphicsState savedState = graphics.SaveState();
                    IxdaLio.CycadDOM.Geometry2D.TransformOperationQueue transformOps = new TransformOperationQueue();
                    IxdaLio.CycadDOM.Geometry2D.Point2D rotCenter = new Point2D();
                    if (atdtag != null)
                    {
                        // The rotation centre is converted to page coordinates, matching the
                        // page-space text and box drawn below.
                        rotCenter = IxdaLio.CycadDOM.CoordinateConverter.WorldToPage(this, atdtag.BoundingRectangle.Center);
                    }

                    if (atdtag == null)
                    {
                        return;
                    }
                    transformOps.Enqueue(new IxdaLio.CycadDOM.Geometry2D.TransformRotate(angle, rotCenter));
                    graphics.Transform = transformOps.GetCompositeMatrix(graphics.UnitType);
                    graphics.OutlineProperties.Weight = new IxdaLio.CycadDOM.LineWeight(new IxdaLio.CycadDOM.Measurement.MeasurementUnit( 0.5, IxdaLio.CycadDOM.Measurement.MeasurementUnitType.Point));
                    IxdaLio.CycadDOM.CoordinateConverter.WorldToPage(this, atdtag).RenderFill(graphics);
                    IxdaLio.CycadDOM.CoordinateConverter.WorldToPage(this, atdtag.BoundingRectangle).RenderOutline(graphics);

                    graphics.RestoreState(savedState);
                }
               
            }
        }

        /// <summary>
        /// My event handler for connection point collection events.
        /// </summary>
        protected override void HookConnectionPointsEvents()
        {
            base.HookConnectionPointsEvents();
        }

        protected override void OnConnectedToPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
        {
            base.OnConnectedToPlugPoint(connectionPoint, plugPoint);
            if (plugPoint != null)
            {
                // Matches the outlet by the name Cake, so renaming output2 stops this update. Only
                // a plug whose owner is a ProcessStream sets the ID.
                if (connectionPoint.Type == ConnectionPointType.Out && connectionPoint.Name == "Cake" && ((ElementPoint)plugPoint).Owner is ProcessStream)
                {
                    streamOut = ((ProcessStream)((ElementPoint)plugPoint).Owner).ProcessStreamID;
                }
            }
        }

        protected override void OnDisconnectedFromPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
        {
            base.OnDisconnectedFromPlugPoint(connectionPoint, plugPoint);
            if (plugPoint != null)
            {
                // Any disconnection of the Cake outlet resets the ID to -1, whatever the plug's
                // owner.
                if (connectionPoint.Type == ConnectionPointType.Out && connectionPoint.Name == "Cake")
                {
                    streamOut = -1;
                }
            }
        }


        /// <summary>
        /// Clones the base object settings in to the shallow copy.
        /// </summary>
        protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
        {
            // Reactions and cake moisture are cloned rather than shared. Tag location and offset
            // are copied, so the copy's OnAddToDiagram keeps the tag in the same place relative to
            // the symbol. Style and Size go through the property setters, which raise events and
            // repaint on the copy.
            base.CloneInternals(shallowCopy, resetNontransferableData);
            // When the target is not a FilterVC, only the base copy is made.
            if (!(shallowCopy is FilterVC))
                return;
            (shallowCopy as FilterVC).reactionExtList = (ReactionExtList)reactionExtList.Clone();
            (shallowCopy as FilterVC).cakeMoisture = (ValueAndPercentage)cakeMoisture.Clone();
            (shallowCopy as FilterVC).washWaterRatio = washWaterRatio;
            (shallowCopy as FilterVC).numberOf = numberOf;
            (shallowCopy as FilterVC).equipmentTag = equipmentTag;
            (shallowCopy as FilterVC).equipmentDescription = equipmentDescription;
            (shallowCopy as FilterVC).Style = (IxdaLio.CycadDOM.Style)Style.Clone();
            (shallowCopy as FilterVC).Size = Size;
            (shallowCopy as FilterVC).EquipmentType = equipmentType;
            (shallowCopy as FilterVC).pTagControlPointLocation = pTagControlPointLocation;
            (shallowCopy as FilterVC).pTagControlPointOffset = pTagControlPointOffset;
        }

        public override bool CanEditText()
        {
            
            // Returns false, so the element offers no in-place text edit; the tag text is set
            // through EquipmentTag.
            return false;
        }
    }
}
