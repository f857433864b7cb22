/*
 * Defines a ramp controller diagram element and the property-grid editor that opens its parameter
 * form. The element keeps its ramp settings: on/off state, IDs, control variable, description, a
 * list of DataXY points, cycle period, control type, value unit, periodicity and initial time. It
 * draws itself as an outlined box marked "R" with an optional description tag below it, and it
 * stores its settings in the structured archive. It also exports the settings as XML parameter and
 * action lists. Downstream connection events copy the control variable and control point ID from
 * what the element is connected to. SerializeObjectInfo and DeserializeObjectInfo must write and
 * read the fields in exactly the same order.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Xml;
using System.Xml.Serialization;
using System.Collections;

using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.CycadDOM.Design;
using IxdaLio.Serialization;

namespace DorvoTec
{
    /// <summary>
    /// Diagram element whose editable properties are the ramp settings; its one output connection
    /// point is added when it is placed on a diagram that gives it no points.
    /// </summary>
    [CustomElementType("RampController", "Alex", "Dynamic")]
    [Description("RampController")]
    [CycadElement("RampController")]
    [TypeConverter(typeof(CycadElementTypeConverter))]
    public class RampController : Custom2DElement
    {
        /// <summary>
        /// Created with every instance but only added to ConnectionPoints in OnAddToDiagram when
        /// the collection is still empty, so an element that already carries points does not
        /// receive a second one.
        /// </summary>
        private ConnectionPoint output1 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.Top, "Control");
        private bool rampControllerOn = true;
        private int controlPointID;
        private int rampControllerID;
        /// <summary>
        /// The public constructor sets this to Flow in t/hr; on the deserialization path
        /// DeserializeObjectInfo replaces the object instead.
        /// </summary>
        private DesignValueAndUnit controlVariable = new DesignValueAndUnit();
        private string rampControllerDescription = "";
        /// <summary>
        /// Not written by SerializeObjectInfo and marked XmlIgnore, so after loading it holds its
        /// initializer text; it exists as the grid entry that opens UIRampParameterEventEditor.
        /// </summary>
        private string parameters = "Parameters";
        /// <summary>
        /// Holds DataXY items: they are written one by one with WriteObject, read back as DataXY,
        /// and iterated as DataXY in XmlRampController, where an item of another type would raise
        /// InvalidCastException.
        /// </summary>
        private ArrayList rampData = new ArrayList();
        private TimeAndUnit cyclePeriod = new TimeAndUnit();
        private eRampControlType controlType = eRampControlType.Flow;
        /// <summary>
        /// Kept apart from controlVariable.Unit; both start as t/hr, but changing one does not
        /// change the other.
        /// </summary>
        private string valueUnit = "t/hr";
        private eRampPeriodicityType periodicity = eRampPeriodicityType.Repeated;
        private TimeAndUnit initialTime = new TimeAndUnit();

        // Controller val unit -> [ t/hr, m3/hr ]
        public string[] rampControlTypeUnit = new string[2]{ "t/hr", "m3/hr" };

        /// <summary>
        /// Gives every new controller a 0.75 mm BlueViolet outline and a Flow control variable in
        /// t/hr.
        /// </summary>
        public RampController() : base()
        {
            IxdaLio.CycadDOM.Measurement.MeasurementUnit lineWeight = new IxdaLio.CycadDOM.Measurement.MeasurementUnit(0.75, MeasurementUnitType.Millimeter);
            Style.OutlineProperties.Weight = new LineWeight(lineWeight);
            Style.OutlineProperties.Color = System.Drawing.Color.BlueViolet;

            controlVariable.Variable = "Flow";
            controlVariable.Unit = "t/hr";
        }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        protected RampController(IxdaLio.Serialization.StructuredDeserializationArchive archive) : base(archive)
        {

        }

        #region Serialization

        /// <summary>
        /// Serializes the object info part for the element.
        /// </summary>
        protected override void SerializeObjectInfo(IxdaLio.Serialization.StructuredSerializationArchive archive)
        {
            // The base element's data is written first, so this block follows it in the archive
            // and the reader must consume it in the same place.
            base.SerializeObjectInfo(archive);

            // Version tag paired with ReadVersion in DeserializeObjectInfo; any change to the
            // field layout below must update both calls together.
            archive.WriteVersion(2, 0, 0, 4);
            archive.Write(rampControllerOn);
            archive.Write(rampControllerID);
            archive.Write(controlPointID);
            archive.WriteObject(controlVariable);
            archive.Write(rampControllerDescription);
            // The item count goes before the items so the reader knows how many objects follow;
            // for three ramp points the archive holds 3 and then three objects.
            archive.Write(rampData.Count);
            for (int z = 0; z < rampData.Count; z++)
            {
                archive.WriteObject(rampData[z]);
            }
            archive.WriteObject(cyclePeriod);
            // Enums are stored as plain ints and restored by casting back in
            // DeserializeObjectInfo.
            archive.Write((int)controlType);
            archive.Write(valueUnit);
            archive.Write((int)periodicity);
            archive.WriteObject(initialTime);

        }

        /// <summary>
        /// Deserializes the object info part for the element.
        /// </summary>
        protected override void DeserializeObjectInfo(IxdaLio.Serialization.StructuredDeserializationArchive archive)
        {
            base.DeserializeObjectInfo(archive);

            // Fields are read in the exact order SerializeObjectInfo writes them; reordering
            // either side shifts every later value.
            archive.ReadVersion(2, 0, 0, 4);
            rampControllerOn = archive.ReadBoolean();
            rampControllerID = archive.ReadInt32();
            controlPointID = archive.ReadInt32();
            // The as cast gives null instead of throwing when the stored object is of another
            // type.
            controlVariable = archive.ReadObject() as DesignValueAndUnit;
            rampControllerDescription = archive.ReadString();
            int r = 0;
            // Number of ramp points written by SerializeObjectInfo; it sets how many ReadObject
            // calls follow.
            r = archive.ReadInt32();
            for(int i=0; i < r; i++)
            {
                // Appends to rampData, so the loaded points follow any already in the list.
                rampData.Add(archive.ReadObject() as DataXY);
            }
            cyclePeriod = archive.ReadObject() as TimeAndUnit;
            // The stored int is narrowed to short and then cast to the enum; a stored 1 becomes
            // enum value 1.
            controlType = (eRampControlType)((short)archive.ReadInt32());
            valueUnit = archive.ReadString();
            periodicity = (eRampPeriodicityType)((short)archive.ReadInt32());
            initialTime = archive.ReadObject() as TimeAndUnit;
        }

        #endregion

        #region IElement elements
        /// <summary>
        /// Re-exposes the base visibility under Appearance; the setter does nothing when the value
        /// is unchanged, otherwise it raises changing, sets, redraws and raises changed, in that
        /// order.
        /// </summary>
        [Category("Appearance")]
        [Description("Visibility")]
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged(true)]
        [MergableProperty(false)]
        [CycadElement]
        public override bool Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                if (base.Visible != value)
                {
                    this.RaisePropertyChangingEvent("Visible", false);

                    base.Visible = value;
                    this.Invalidate();

                    this.RaisePropertyChangedEvent("Visible", false);
                }
            }
        }

        /// <summary>
        /// Hides the base Style so it can carry these grid attributes; unlike the other appearance
        /// setters it passes true as the second event argument.
        /// </summary>
        [Category("Appearance")]
        [Description("Style")]
        [CycadElement]
        public new Style Style
        {
            get
            {
                return base.Style;
            }
            set
            {
                if (this.Style != value)
                {
                    this.RaisePropertyChangingEvent("Style", true);

                    base.Style = value;
                    this.Invalidate();

                    this.RaisePropertyChangedEvent("Style", true);
                }
            }
        }
        /// <summary>
        /// Read-only re-exposure of the base layer collection; callers change membership through
        /// the collection itself.
        /// </summary>
        [Category("Appearance")]
        [Description("Set the layer to which this drawing element belongs.")]
        [CycadElement]
        public new ElementLayerCollection Layers
        {
            get
            {
                return base.Layers;
            }
        }
        /// <summary>
        /// OnSizePositionChanged assigns through this setter, so that replacement also raises the
        /// change events and redraws.
        /// </summary>
        [Category("Appearance")]
        [Description("Size")]
        [CycadElement]
        public new Size2D Size
        {
            get
            {
                return base.Size;
            }
            set
            {
                if (base.Size != value)
                {
                    this.RaisePropertyChangingEvent("Size", false);

                    base.Size = value;
                    this.Invalidate();

                    this.RaisePropertyChangedEvent("Size", false);
                }
            }
        }
        /// <summary>
        /// Same guard-and-notify pattern as Visible: no events when the opacity is unchanged.
        /// </summary>
        [Category("Appearance")]
        [Description("Opacity")]
        [CycadElement]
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
                    this.RaisePropertyChangingEvent("Opacity", false);

                    base.Opacity = value;
                    this.Invalidate();

                    this.RaisePropertyChangedEvent("Opacity", false);
                }
            }
        }
        /// <summary>
        /// Pin point setter follows the same pattern: compare, raise changing, set, invalidate,
        /// raise changed.
        /// </summary>
        [Category("Appearance")]
        [Description("Pinpoint")]
        [CycadElement]
        public new ElementPinPoint PinPoint
        {
            get
            {
                return base.PinPoint;
            }
            set
            {
                if (this.PinPoint != value)
                {
                    this.RaisePropertyChangingEvent("Pinpoint", false);

                    base.PinPoint = value;
                    this.Invalidate();

                    this.RaisePropertyChangedEvent("Pinpoint", false);
                }
            }
        }
        #endregion

        #region IProcessISO elements
        /// <summary>
        /// Returns the live ramp point list, so callers edit it in place; neither reading nor
        /// replacing it raises property events.
        /// </summary>
        [Browsable(false)]
        public ArrayList Data
        {
            get { return rampData; }
            set { rampData = value; }
        }

        /// <summary>
        /// Read-only in the property grid, but the public setter still lets code assign it, without
        /// raising events.
        /// </summary>
        [Description("The ID of the RampController.")]
        [Category("RampController")]
        [ReadOnly(true)]
        [CycadElement]
        public int RampControllerID
        {
            get { return rampControllerID; }
            set { if (rampControllerID != value) { rampControllerID = value; } }
        }


        /// <summary>
        /// The text drawn by DrawTag under the box; the multiline editor lets it span several lines
        /// in the grid.
        /// </summary>
        [Description("Description of the control action")]
        [Category("RampController")]
        [CycadElement]
        [Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
        public string RampControllerDescription
        {
            get { return rampControllerDescription; }
            set { if (rampControllerDescription != value) { rampControllerDescription = value; } }
        }

        /// <summary>
        /// Assigning stores the reference directly and raises no property events.
        /// </summary>
        [Category("Control")]
        [CycadElement]
        [Description("Sets the variable for control action.")]
        public DesignValueAndUnit ControlVariable { get { return controlVariable; } set { if (controlVariable != value) { controlVariable = value; } } }

        [Category("Control")]
        [CycadElement]
        [Description("Sets whether the ramp action is once or repeated.")]
        public eRampPeriodicityType Periodicity { get { return periodicity; } set { if (periodicity != value) { periodicity = value; } } }

        [Category("Control")]
        [CycadElement]
        [Description("Sets the ID for the ProcessUnit to which the time action is attached.")]
        public int ControlPointID { set { if (controlPointID != value) { controlPointID = value; } } get { return controlPointID; } }

        /// <summary>
        /// The value is only a label; the attached editor does the work when the grid's button is
        /// pressed.
        /// </summary>
        [XmlIgnore]
        [Category("Control")]
        [CycadElement]
        [Description("Select parameters for the ramp.")]
        [Hookable(true)]
        [InvalidateOnChanged(true)]
        [MergableProperty(false)]
        [Editor(typeof(UIRampParameterEventEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string Parameters
        {
            set { parameters = value; }
            get { return parameters; }
        }

        /// <summary>
        /// Changing the control type does not update ValueUnit; the two are set independently.
        /// </summary>
        [Category("Control")]
        [CycadElement]
        [Description("Sets the control type for the ramp. Flow or VolFlow")]
        public eRampControlType RampControlType
        {
            get
            {
                return controlType;
            }
            set
            {
                if (value != controlType)
                {
                    this.RaisePropertyChangingEvent("ControlType");
                    controlType = value;
                    this.RaisePropertyChangedEvent("ControlType");
                }

            }
        }

        [Category("Control")]
        [CycadElement]
        [Description("Sets the unit for the controlled value. t/hr, m3/hr")]
        public string ValueUnit
        {
            get
            {
                return valueUnit;
            }
            set
            {
                if (valueUnit != value)
                {
                    this.RaisePropertyChangingEvent("ValueUnit");
                    valueUnit = value;
                    this.RaisePropertyChangedEvent("ValueUnit");
                }
            }
        }

        /// <summary>
        /// Written to the archive with WriteObject and exported as separate time and unit
        /// parameters in XmlRampController.
        /// </summary>
        [Category("Control")]
        [CycadElement]
        [Description("Sets the cycle period for the ramp.")]
        public TimeAndUnit CyclePeriod
        {
            get
            {
                return cyclePeriod;
            }
            set
            {
                if (value != cyclePeriod)
                {
                    this.RaisePropertyChangingEvent("CyclePeriod");
                    cyclePeriod = value;
                    this.RaisePropertyChangedEvent("CyclePeriod");
                }
            }
        }

        /// <summary>
        /// Exported as the Initial Start parameter pair next to the cycle period.
        /// </summary>
        [Category("Control")]
        [CycadElement]
        [Description("Coordinates the cycle period start with global time.")]
        public TimeAndUnit InitialTime
        {
            get
            {
                return initialTime;
            }
            set
            {
                if (value != initialTime)
                {
                    this.RaisePropertyChangingEvent("InitialTime");
                    initialTime = value;
                    this.RaisePropertyChangedEvent("InitialTime");
                }
            }
        }

        /// <summary>
        /// Stored as rampControllerOn and exported as the Active parameter.
        /// </summary>
        [Category("Control")]
        [CycadElement]
        [Description("Determines whether the Ramp is on or off.")]
        public bool RampOn
        {
            get
            {
                return rampControllerOn;
            }
            set
            {
                if (value != rampControllerOn)
                {
                    this.RaisePropertyChangingEvent("RampOn");
                    rampControllerOn = value;
                    this.RaisePropertyChangedEvent("RampOn");
                }
            }
        }
        #endregion

        public void UpdateRampController()
        {
            SimpleElementCollection ds = new SimpleElementCollection();
            SimpleElementCollection dc = new SimpleElementCollection();

            this.GetConnectedElements(ConnectionFlow.Upstream, true);
            this.GetConnectedElements(ConnectionFlow.Downstream, true);

        }

        /// <summary>
        /// Builds a ParameterList of named entries and a RampActionList of x/y entries from the
        /// current settings and appends both under node, parameters first and action list second.
        /// </summary>
        public void XmlRampController(XmlNode node, XmlDocument doc, ArrayList psList, ArrayList psListLinked)
        {
            XmlElement pl = (XmlElement)node.OwnerDocument.CreateElement("ParameterList");
            XmlElement rcpl = (XmlElement)node.OwnerDocument.CreateElement("RampControllerParameterList");
            CycadXml cyXml = new CycadXml();
            // Entries appear in the XML in the order of these calls, starting with Active.
            cyXml.AppendXmlParameterNode(pl, "Active", rampControllerOn.ToString(), "");
            cyXml.AppendXmlParameterNode(pl, "ControlPointID", ControlPointID.ToString());
            cyXml.AppendXmlParameterNode(pl, "RampControllerID", RampControllerID.ToString());
            cyXml.AppendXmlParameterNode(pl, "Control Variable", ControlVariable.Variable);
            cyXml.AppendXmlParameterNode(pl, "Cycle Period", CyclePeriod.Time);
            cyXml.AppendXmlParameterNode(pl, "Cycle Period Unit", CyclePeriod.Unit);
            cyXml.AppendXmlParameterNode(pl, "Initial Start", InitialTime.Time);
            cyXml.AppendXmlParameterNode(pl, "Initial Start Unit", InitialTime.Unit);
            cyXml.AppendXmlParameterNode(pl, "Periodicity", Periodicity.ToString());
            cyXml.AppendXmlParameterNode(pl, "Ramp Control Type", RampControlType.ToString());
            cyXml.AppendXmlParameterNode(pl, "Value Unit", ValueUnit);

            // One data entry per ramp point, in list order.
            XmlElement pld = node.OwnerDocument.CreateElement("RampActionList");
            double x = 0;
            double y = 0;
            foreach (DataXY xy in this.Data)
            {
                x = xy.X;
                y = xy.Y;
                // ToString without a culture uses the current culture, so 1.5 may be written as
                // "1,5" where the decimal separator is a comma.
                cyXml.AppendXmlDataNode(pld, x.ToString(), y.ToString());
            }
            rcpl.AppendChild(pld);
            // Parameters are appended before the action list, which fixes their order under node.
            node.AppendChild(pl);
            node.AppendChild(pld);
        }

        /// <summary>
        /// Searches psList first and psLinked only when nothing matched there; it returns the
        /// ProcessStreamNumber of the first stream whose ID equals id, or -1 when neither list has
        /// it. For an id found only in psLinked, that stream's number is returned.
        /// </summary>
        private int matchIDwithNumber(int id, ArrayList psList, ArrayList psLinked)
        {
            bool found = false;
            foreach (ProcessStream ps in psList)
            {
                if (id == ps.ProcessStreamID)
                {
                    found = true;
                    return ps.ProcessStreamNumber;
                }
            }
            if (!found)
            {
                foreach (ProcessStream ps in psLinked)
                {
                    if (id == ps.ProcessStreamID)
                    {
                        found = true;
                        return ps.ProcessStreamNumber;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Looks only in psList and returns the first matching stream's tag, or an empty string
        /// when no stream has that ID.
        /// </summary>
        private string matchIDwithTag(int id, ArrayList psList, ArrayList psLinked)
        {
            foreach (ProcessStream ps in psList)
            {
                if (id == ps.ProcessStreamID)
                {
                    return ps.ProcessStreamTagAndPosition.ProcessStreamTag;
                }
            }
            return "";
        }

        /// <summary>
        /// Draws the outline from the bounding rectangle's corners and fills an "R" inside the same
        /// bounds.
        /// </summary>
        protected override void DrawShape(IRenderEngine engine)
        {
            Point2D upperleft;
            upperleft.Y = this.BoundingRectangle.Top;
            upperleft.X = this.BoundingRectangle.Left;
            Point2D upperright;
            upperright.Y = this.BoundingRectangle.Top;
            upperright.X = this.BoundingRectangle.Right;
            Point2D lowerleft;
            lowerleft.Y = this.BoundingRectangle.Bottom;
            lowerleft.X = this.BoundingRectangle.Left;
            Point2D lowerright;
            lowerright.Y = this.BoundingRectangle.Bottom;
            lowerright.X = this.BoundingRectangle.Right;

            // Width is Right minus Left and height is Bottom minus Top; with Left 10, Top 20,
            // Right 58, Bottom 68 this gives a rectangle at (10, 20) of size 48 by 48.
            Rectangle2D rect = new Rectangle2D(upperleft.X, upperleft.Y, upperright.X - upperleft.X, lowerright.Y - upperleft.Y);
            Rendering.DrawRectangle(engine, rect);

            ParagraphText R = new ParagraphText("R", this.BoundingRectangle);
            R.RenderFill(engine.Graphics);
        }

        /// <summary>
        /// The base text is drawn first; the description tag is added only when the description is
        /// neither empty nor a single space, so a value of two spaces still draws an outlined tag.
        /// </summary>
        protected override void DrawText(IRenderEngine engine)
        {
            base.DrawText(engine);

            if (rampControllerDescription != "" && rampControllerDescription != " ")
            {
                DrawTag(engine);
            }
        }

        /// <summary>
        /// Draws the description in a 6 pt font of the element's own font family and style, inside
        /// a 0.4 mm outline of the element's outline color, centred below the box.
        /// </summary>
        private void DrawTag(IRenderEngine engine)
        {
            // Style and font are disposed when the tag has been drawn, so new ones are made on
            // every draw.
            using (Style tagStyle = new Style())
            {
                using (Font myFont = new Font(this.Style.TextProperties.Font.Name, 6.0f, Style.TextProperties.Font.Style))
                {
                    tagStyle.TextProperties.Font = myFont;
                    IxdaLio.CycadDOM.Measurement.MeasurementUnit lineWeight = new IxdaLio.CycadDOM.Measurement.MeasurementUnit(0.4, MeasurementUnitType.Millimeter);
                    tagStyle.OutlineProperties.Color = Style.OutlineProperties.Color;
                    tagStyle.OutlineProperties.Weight = new LineWeight(lineWeight);

                    engine.Graphics.SetStyle(tagStyle);
                    ParagraphText tagText = new ParagraphText("", Rectangle2D.Empty);
                    tagText.Text = rampControllerDescription;
                    Size2D tagSize = Rendering.MeasureString(engine, rampControllerDescription);
                    // The tag is centred on the box's X and its top sits half a text height below
                    // the bottom edge; with centre X 100, bottom 50 and text size 40 by 10 it
                    // lands at (80, 55) with size 40 by 10.
                    tagText.BoundingRectangle = new Rectangle2D(this.BoundingRectangle.Center.X - tagSize.Width / 2.0, this.BoundingRectangle.Bottom + tagSize.Height / 2.0, tagSize.Width, tagSize.Height);
                    Rendering.DrawRectangle(engine, tagText.BoundingRectangle);
                    Rendering.DrawString(engine, tagText.Text, tagText.BoundingRectangle);
                }
            }
        }

        /// <summary>
        /// Runs when a connection changes. In the upstream case it looks through each upstream data
        /// point container for a data point named like a connection point that the affected
        /// connector's plug points are connected to. In the downstream case it copies settings from
        /// the element the controller now points at.
        /// </summary>
        protected override void OnConnected(ConnectivityEventArgs e)
        {
            base.OnConnected(e);

            ConnectionPointCollection igcp;
            DataPoint dp = null;
            SimpleElementCollection ds = new SimpleElementCollection();
            SimpleElementCollection dc = new SimpleElementCollection();

            ds = this.GetConnectedElements(ConnectionFlow.Upstream, true);
            dc = this.GetConnectedElements(ConnectionFlow.Downstream, true);

            bool found = false;
            int j = 0;
            int k = 0;
            if (e.ConnectionFlow == ConnectionFlow.Upstream)
            {
                for (j = 0; j < ((CollectionBase)ds).Count; j++)
                {
                    if (!(ds[j] is IDataPointContainer))
                        continue;
                    // Elements that hold no data points are skipped by the continue above.
                    igcp = ((IDataPointContainer)ds[j]).Datapoints;

                    if (igcp != null)
                    {
                        k = 0;
                        // The match flag is reset for each upstream element, so each container is
                        // searched on its own.
                        found = false;
                        foreach (DataPoint di in igcp)
                        {
                            
                            // Compares this data point's name with the name of every connection
                            // point the connector's plug points are attached to; the first equal
                            // name ends both loops.
                            foreach (PlugPoint pp in e.AffectedPlugPoint.Owner.PlugPoints)
                            {
                                ConnectionPoint cp = pp.ConnectedTo;
                                if (di.Name == cp.Name)
                                {
                                    found = true;
                                    dp = di;
                                    break;
                                }
                            }
                            if (found)
                            {
                                break;
                            }
                            k++;
                        }

                        if (found && dp != null)
                        {
                            if (dp.Name == "Data Point")
                            {
                                VariableValueAndUnit vvu = dp.Measurement;
                                string cp2 = vvu.Component;
                                if (cp2 != "")
                                {
                                    if (vvu.Component != "Enter component")
                                    {
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else if (e.ConnectionFlow == ConnectionFlow.Downstream)
            {
                // A design point's DesignValueAndUnit object is shared, not copied, so later edits
                // to it show in ControlVariable; no property events are raised here.
                if (e.ChangedConnectionPoint is DesignPoint)
                {
                    DesignValueAndUnit designVariable = ((DesignPoint)e.ChangedConnectionPoint).Design;
                    controlVariable = designVariable;
                } 

                // The control point ID is taken only when the owner of the changed connection
                // point is a process unit.
                Element el = (Element)e.ChangedConnectionPoint.Owner;
                if (el is IProcessUnit)
                {
                    controlPointID = ((IProcessUnit)el).ProcessUnitID;
                    string[] split = new string[2] { "", "" };
                    split = ((IProcessUnit)el).ToString().Split(new Char[] { '.' });
                }
            }

            if (((CollectionBase)ds).Count == 0 && ((CollectionBase)dc).Count == 0)
            {
                Element el = (Element)e.ChangedConnectionPoint.Owner;
                IDataPointContainer idpc = el as IDataPointContainer;
            }
        }

        /// <summary>
        /// Refuses to glue to process streams, checked both by the owner's description text and by
        /// its type, so a plug point passes only when neither test matches; everything else is left
        /// to the base rules.
        /// </summary>
        public override bool CanGlue(ElementPoint plugPoint, ElementPoint connectionPoint)
        {
            if (plugPoint.Owner.Description == "ProcessStream")
            {
                return false;
            }
           if (plugPoint.Owner is ProcessStream)
            {
                return false;
            }
            return base.CanGlue(plugPoint, connectionPoint);
        }

        /// <summary>
        /// In-place text editing is turned off; the description is changed only through the
        /// RampControllerDescription property.
        /// </summary>
        public override bool CanEditText()
        {
            return false;
        }

        /// <summary>
        /// The Control output point is added after the base has attached the element, and only when
        /// it has no connection points yet.
        /// </summary>
        protected override void OnAddToDiagram(Document document)
        {
            base.OnAddToDiagram(document);
            if (this.ConnectionPoints.Count == 0)
            {
                this.ConnectionPoints.Add(output1);
            }
        }

        protected override void OnSizePositionChanged(EventArgs e)
        {
            base.OnSizePositionChanged(e);

            // A size still in pixels (not sized yet) is replaced with a fixed 0.5 by 0.5 inch box, so the element
            // never keeps the default size in pixels.
            if (this.Size.GetUnitType() == MeasurementUnitType.Pixel)
            {
                // This goes through the Size setter; if that leads back here, the unit is now
                // inches, so the branch is not taken a second time.
                this.Size = new Size2D(new IxdaLio.CycadDOM.Measurement.MeasurementUnit(0.5, MeasurementUnitType.Inch), new IxdaLio.CycadDOM.Measurement.MeasurementUnit(0.5, MeasurementUnitType.Inch));
            }
        }

        /// <summary>
        /// Adds nothing to the base behaviour; the same holds for the plug, disconnect and clone
        /// overrides below.
        /// </summary>
        protected override void HookConnectionPointsEvents()
        {
            base.HookConnectionPointsEvents();
        }

        /// <summary>
        /// Only reacts when a non-null plug point from a DesignConnector joins an input connection
        /// point named Measurement; all other connections get just the base handling.
        /// </summary>
        protected override void OnConnectedToPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
        {
            base.OnConnectedToPlugPoint(connectionPoint, plugPoint);
            if (plugPoint != null && connectionPoint.Type == ConnectionPointType.Input && connectionPoint.Name == "Measurement" && ((PlugPoint)plugPoint).Owner is DesignConnector)
            {
                ElementPointCollection epc = plugPoint.Owner.PlugPoints;
                SimpleElementCollection dc = this.GetConnectedElements(ConnectionFlow.Upstream, true);
                if (dc.Count > 0)
                {
                    IDataPointContainer igdp = dc[0] as IDataPointContainer;
                }
            }

        }

        protected override void OnPluggedIntoConnectionPoint(PlugPoint plugPoint, ConnectionPoint connectionPoint)
        {
            base.OnPluggedIntoConnectionPoint(plugPoint, connectionPoint);
        }

        protected override void OnDisconnectedFromPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
        {
            base.OnDisconnectedFromPlugPoint(connectionPoint, plugPoint);
        }

        protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
        {
            base.CloneInternals(shallowCopy, resetNontransferableData);
        }

    }

    /// <summary>
    /// Property-grid editor for Parameters: it shows a modal button and opens the ramp parameter
    /// form for the controller being edited.
    /// </summary>
    public class UIRampParameterEventEditor : UITypeEditor
    {

        public UIRampParameterEventEditor()
          : base()
        {

        }

        // Summary:
        //     Returns the editor style used by the EditValue method.
        //
        // Parameters:
        //   context:
        //     An ITypeDescriptorContext that can be used to gain additional context information.
        //
        // Returns:
        //     A UITypeEditorEditStyle value that indicates the style of editor used by the
        //     EditValue method. If the UITypeEditor does not support this method, then GetEditStyle
        //     will return UITypeEditorEditStyle.None.
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // Offers the modal button only when the grid supplies an instance; without one the
            // grid shows no editor.
            if (context != null && context.Instance != null)
            {
                return UITypeEditorEditStyle.Modal;
            }
            return UITypeEditorEditStyle.None;
        }





        // Summary:
        //     Edits the specified object's value using the editor style indicated by the
        //     GetEditStyle method.
        //
        // Parameters:
        //   context:
        //     An ITypeDescriptorContext that can be used to gain additional context information.
        //
        //   provider:
        //     An IServiceProvider that this editor can use to obtain services.
        //
        //   value:
        //     The object to edit.
        //
        // Returns:
        //     The new value of the object. If the value of the object has not changed, this
        //     should return the same object it was passed.
        // Refresh the whole PropertyGrid because there exist properties that are depend on this property.
        [RefreshProperties(RefreshProperties.All)]
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // When the grid edits a property table, the string value names the property whose
            // owner is looked up by its stored Guido; a name not found returns null.
            object instance = context.Instance;
            if (instance is IxdaLio.CycadDOM.PropertyTable)
            {
                IxdaLio.CycadDOM.PropertyTable properties = (IxdaLio.CycadDOM.PropertyTable)instance;
                int guidIndex = properties.Properties.IndexOf((string)value);
                if (guidIndex == -1)
                {
                    return null;
                }

                instance = properties.Properties[guidIndex].Owner.GetObjectByGuid(properties.Properties[guidIndex].Guido);

            }
            // The form receives the controller object itself and is shown modally; the returned
            // value is the one passed in, so the Parameters text does not change.
            if (instance is RampController)
            {
                RampController rampController = (RampController)instance;
                ControllerRampParametersForm crpForm = new ControllerRampParametersForm(instance);
                crpForm.ShowDialog();

            }

            return value;
        }


        // Summary:
        //     Indicates whether the specified context supports painting a representation
        //     of an object's value within the specified context.
        //
        // Parameters:
        //   context:
        //     An ITypeDescriptorContext that specifies the context to check for paint support.
        //
        // Returns:
        //     true if the UITypeEditor.PaintValue(System.Drawing.Design.PaintValueEventArgs)
        //     method is implemented; otherwise, false.
        public override bool GetPaintValueSupported(ITypeDescriptorContext context)
        {
            // Returning true makes the grid reserve a small swatch next to the value and call
            // PaintValue for it.
            return true; ;
        }

        // Summary:
        //     Paints a representation of the value of an object using the specified System.Drawing.Design.PaintValueEventArgs.
        //
        // Parameters:
        //   e:
        //     A System.Drawing.Design.PaintValueEventArgs which indicates what to paint
        //     and where to paint it.
        public override void PaintValue(PaintValueEventArgs e)
        {
            // The bitmap is loaded from an embedded resource located through the given type's
            // assembly and namespace, then drawn scaled into the swatch bounds.
            System.Drawing.Image image = new System.Drawing.Bitmap(typeof(UIParameterEventEditor), "Resources.Images.Parameters.bmp");
            Rectangle rect = new Rectangle();
            rect.Height = e.Bounds.Height;
            rect.Width = e.Bounds.Height;
            e.Graphics.DrawImage(image, e.Bounds);
        }
    }
}
