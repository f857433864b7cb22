using System;
using System.Collections;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;
using IxdaLio.CycadDOM;
using IxdaLio.Serialization;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.CycadDOM.Library;

namespace DorvoTec
{
	/// <summary>
	/// A TimerController element.
	/// </summary>
	[CustomElementType("TimerController", "Dana", "Dynamic")]
	[Description("TimerController")]
	[DorvoTec.CycadElement("TimerController")]
	[TypeConverter(typeof(CycadElementTypeConverter))]
	public class TimerController : Custom2DElement
	{
		/// <summary>
		/// Process unit ID of the element the output connector last attached to; set in OnConnected
		/// and saved with the element.
		/// </summary>
		private int controlPointID;
		private int timerControllerID;
		/// <summary>
		/// A new timer starts switched on; the value is saved and exported as "Active".
		/// </summary>
		private bool timerControllerOn = true;
        /// <summary>
        /// Replaced wholesale when the output is glued to a DesignPoint, so code holding the old
        /// instance will not see that change.
        /// </summary>
        private DesignValueAndUnit controlVariable = new DesignValueAndUnit();
        private string timerControllerDescription = "";
        private string parameters = "Parameters";
		/// <summary>
		/// Holds DataXYZ entries only: export casts every entry to DataXYZ, and load adds entries
		/// read back as DataXYZ.
		/// </summary>
		private ArrayList timerData = new ArrayList();
		private TimeAndUnit cyclePeriod = new TimeAndUnit();
        private eTimerControlType controlType = eTimerControlType.Flow;
        private string valueUnit = "t/hr";
        private eTimerPeriodicityType periodicity = eTimerPeriodicityType.Repeated;
        /// <summary>
        /// Indexed alongside the control types: slot 0 goes with Flow (t/hr) and slot 1 with the
        /// volumetric type (m3/hr).
        /// </summary>
        public string[] timerControlTypeUnit = { "t/hr", "m3/hr" };
        private TimeAndUnit initialTime = new TimeAndUnit();
        /// <summary>
        /// Added to ConnectionPoints only when the element joins a diagram with no connection
        /// points of its own.
        /// </summary>
        private ConnectionPoint output1 = new ConnectionPoint(ConnectionPointType.Many, ElementPointPositionType.Bottom, "Control");

        #region ***Constructors***

        /// <summary>
        /// Sets a 0.75 mm blue-violet outline and a Flow variable in t/hr, which match the defaults
        /// of controlType and valueUnit.
        /// </summary>
        public TimerController()
		{
			MeasurementUnit m1 = new MeasurementUnit(0.75, MeasurementUnitType.Millimeter);
			this.Style.OutlineProperties.Weight = new LineWeight(m1);
			this.Style.OutlineProperties.Color = System.Drawing.Color.BlueViolet;

            controlVariable.Variable = "Flow";
            controlVariable.Unit = "t/hr";
		}
		
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="archive"></param>
		protected TimerController(StructuredDeserializationArchive archive) : base(archive)
		{
		}

        #endregion

        #region ***StructuredSerialization***

        /// <summary>
        /// Serializes the object info part for the element.
        /// </summary>
        /// <param name="archive">The REF/Archive object to serialize to.</param>
        protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
        {
            // The base part must come first, because DeserializeObjectInfo reads the base part
            // before its own fields.
            base.SerializeObjectInfo(archive);

            // Write object version
            archive.WriteVersion(2, 0, 0, 4);
            
            // The write order here is the file format: DeserializeObjectInfo reads the same fields
            // in the same order, so any change must be made in both places along with the version.
            archive.Write(timerControllerOn);
            archive.Write(timerControllerID);
            archive.Write(controlPointID);   
            archive.WriteObject(controlVariable);
            archive.Write(TimerControllerDescription);
            // A count goes ahead of the entries so the reader knows how many objects to read; zero
            // writes no entries.
            archive.Write(timerData.Count);
            for (int i = 0; i < timerData.Count; i++)
            {
                archive.WriteObject(timerData[i]);
            }

   
            archive.WriteObject(cyclePeriod);
            archive.Write((int)controlType);
            archive.Write(valueUnit);
            archive.Write((int)periodicity);
            archive.WriteObject(initialTime);
        }

		/// <summary>
		/// Deserializes the object info part for the element.
		/// </summary>
		/// <param name="archive"></param>
		protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
		{
			// Mirrors SerializeObjectInfo field for field; reading a field out of order shifts
			// every field after it.
			base.DeserializeObjectInfo (archive);

			// Read object version number
			archive.ReadVersion(2, 0, 0, 4);
			
			timerControllerOn = archive.ReadBoolean();
			timerControllerID = archive.ReadInt32();
			controlPointID = archive.ReadInt32();
            // With "as", a stored object of a different type loads as null and does not throw.
            controlVariable = archive.ReadObject() as DesignValueAndUnit;
            timerControllerDescription = archive.ReadString();

            // Entries are appended to the existing list rather than replacing it, so any entries
            // already in the list are kept.
            int timerDataCount = 0;
            timerDataCount = archive.ReadInt32();
            for (int i = 0; i < timerDataCount; i++)
            {
                timerData.Add(archive.ReadObject() as DataXYZ);
            }


            // If the stored objects are not TimeAndUnit they load as null, and XmlTimerController
            // then fails when it reads Time.
            cyclePeriod = archive.ReadObject() as TimeAndUnit;
            // Enum values are stored as their integers, so renumbering eTimerControlType or
            // eTimerPeriodicityType changes how saved files load.
            controlType = (eTimerControlType)archive.ReadInt32();
            valueUnit = archive.ReadString();
            periodicity = (eTimerPeriodicityType)archive.ReadInt32();
            initialTime = archive.ReadObject() as TimeAndUnit;
        }
        #endregion

        #region ***Properties***

        /// <summary>
        /// Set or get the drawing visibility property.
        /// </summary>
        [Category("Appearance"), 
		Description("Visibility"),
		Hookable(true),
		Recordable(true),
		InvalidateOnChanged(true),
		MergableProperty(false),
        CycadElement()]
        public new bool Visible
		{
			get
			{
				return base.Visible;
			}
			set
			{
				// Events and the redraw fire only on a real change, so setting the same value
				// again causes no undo record and no repaint.
				if (this.Visible != value)
				{
					RaisePropertyChangingEvent("Visible");
					base.Visible = value;
					Invalidate();
					RaisePropertyChangedEvent("Visible");
				}
			}
		}
		
		/// <summary>
		/// Set or get the drawing style property.
		/// </summary>
		[Category("Appearance"),
		Description("Style"),
		CycadElement()]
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
					// The extra true flag is passed here and the false flag to Size and Opacity;
					// its meaning lies in the base event methods.
					RaisePropertyChangingEvent("Style", true);
                    base.Style = value;
					Invalidate();
					RaisePropertyChangedEvent("Style", true);
				}
			}
		}
		
		/// <summary>
		/// Set the layer to which this drawing element belongs.
		/// </summary>
		[Category("Appearance"),
		Description("Set the layer to which this drawing element belongs."),
        CycadElement()]
        public new ElementLayerCollection Layers
		{
			get
			{
				return base.Layers;
			}
		}
		
		/// <summary>
		/// Set or get the drawing size property.
		/// </summary>
		[Category("Appearance"),
		Description("Size"),
        CycadElement()]
        public new Size2D Size
		{
			get
			{
				return base.Size;
			}
			set
			{
				if (this.Size != value)
				{
					RaisePropertyChangingEvent("Size", false);
					base.Size = value;
					Invalidate();
					RaisePropertyChangedEvent("Size", false);
				}
			}
		}
		
		/// <summary>
		/// Set or get the drawing opacity property. This only has an effect
		/// for the elements rendering through GDI+.
		/// </summary>
		[Category("Appearance"),
		Description("Opacity"),
        CycadElement()]
        public new float Opacity
		{
			get
			{
				return base.Opacity;
			}
			set
			{
				if (this.Opacity != value)
				{
					RaisePropertyChangingEvent("Opacity", false);
					base.Opacity = value;
					Invalidate();
					RaisePropertyChangedEvent("Opacity", false);
				}
			}
		}

		/// <summary>
		/// Expose the Pinpoint property
		/// </summary>
		[Category("Appearance"),
		Description("Pinpoint"),
        CycadElement()]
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
					RaisePropertyChangingEvent("Pinpoint");
					base.PinPoint = value;
					Invalidate();
					RaisePropertyChangedEvent("Pinpoint");
				}
			}
		}



        /// <summary>
        /// Displays timer data for information 
        /// </summary>
        [Browsable(false)]
        public ArrayList Data
        {
            get
            {
                // Hands out the live list, so edits made by callers change what is saved and
                // exported.
                return timerData;
            }
            set 
            {
                // The assigned list is stored as is; export and save then expect DataXYZ entries
                // and a non-null list.
                timerData = value;
            }
        }

        /// <summary>
        /// TimerController ID.
        /// </summary>
        [Description("The ID of the TimerController."),
        Category("TimerController"),
        ReadOnly(true),
        CycadElement()]
        public int TimerControllerID
        {
            get
            {
                return timerControllerID;
            }
            // This setter raises no change events, unlike TimerControlType and the properties
            // after it.
            set 
            {
                if (timerControllerID != value)
                {
                    timerControllerID = value;
                }
            }
        }

        /// <summary>
        /// Description of the timer function.
        /// </summary>

        [Description("Description of the control action"),
        Category("TimerController"),
        CycadElement(),
        Editor(typeof(IxdaLio.CycadDOM.Design.MultilineTextEditor),typeof(System.Drawing.Design.UITypeEditor))]        
        public string TimerControllerDescription
        {
            get
            {
                return timerControllerDescription;
            }
            set 
            {
                if (timerControllerDescription != value)
                {
                    timerControllerDescription = value;
                }
            }
        }

 

        /// <summary>
        /// Sets the variable for control action.
        /// </summary>

        [Category("Control"),
        CycadElement(),
        Description("Sets the variable for control action.")
        ]
        public DesignValueAndUnit ControlVariable
        {
            get
            {
                return controlVariable;
            }
            set 
            {
                if (controlVariable != value)
                {
                    controlVariable = value;
                }
            }
        }

        /// <summary>
        /// Set the control action is once or repeated.
        /// </summary>
        [Category("Control"),
        CycadElement(),
        Description("Sets whether the timer action is once or repeated.")
        ]
        public eTimerPeriodicityType Periodicity
        {
            get
            {
                return periodicity;
            }
            set
            {
                if (periodicity != value)
                {
                    periodicity = value;
                }
            }
        }

        /// <summary>
        /// Sets the ID for the ProcessUnit to which the time action if attached.
        /// </summary>
        [Category("Control"),
        CycadElement(),
        Description("Sets the ID for the ProcessUnit to which the time action is attached.")
        ]
        public int ControlPointID
        {
            get
            {
                return controlPointID;
            }
            set 
            {
  
                if (controlPointID != value)
                {
                    controlPointID = value;
                }
            }

        }
        /// <summary>
        /// Sets the Parameters using UITimerParameterEventEditor
        /// </summary>
        [Description("Select parameters for the timer."),
        Category("Control"),
        XmlIgnore,
        Hookable(true),
        InvalidateOnChanged(true),
        MergableProperty(false),
        CycadElement(),
        Editor(typeof(UITimerParameterEventEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string Parameters
        {
            get
            {
                return parameters;
            }
            // Only the editor's button goes through this property; the dialog edits the
            // TimerController itself, and the string is neither saved nor exported.
            set
            {
                parameters = value;
            }
        }


        /// <summary>
        /// Sets the control type for the timer.  Flow or VolFlow
        /// </summary>
        [Category("Control"),
        CycadElement(),
        Description("Sets the control type for the timer. Flow or VolFlow")
        ]
        public eTimerControlType TimerControlType
        {
            get
            {
                return controlType;
            }
            set 
            {
                // The event name "ControlType" is not the property name TimerControlType;
                // listeners have to use this string.
                if (value != controlType)
                {
                    // Changing the type does not update valueUnit; the two are set separately.
                    this.RaisePropertyChangingEvent("ControlType");
                    controlType = value;
                    this.RaisePropertyChangedEvent("ControlType");
                }
            }
        }

        /// <summary>
        /// Sets the Value Unit for the control.  t/hr or m3/hr
        /// </summary>
        [Category("Control"),
        CycadElement(),
        Description("Sets the unit for the controlled value. t/hr, m3/hr")
        ]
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
        /// Sets the cycle period for the timer.
        /// </summary>
        [Category("Control"),
        CycadElement(),
        Description("Sets the cycle period for the timer.")
        ]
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
        /// Sets the start time for the TimeAction
        /// </summary>
        [Category("Control"),
        CycadElement(),
        Description("Coordinates the cycle period start with global time.")
        ]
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
        /// Determines whether the Timer is on or off. 
        /// </summary>
        [Category("Control"),
        CycadElement(),
        Description("Determines whether the Timer is on or off.")
        ]
        public bool TimerOn
        {
            get
            {
                return timerControllerOn;
            }
            set
            {
                if (value != timerControllerOn)
                {
                    this.RaisePropertyChangingEvent("TimerOn");
                    timerControllerOn = value;
                    this.RaisePropertyChangedEvent("TimerOn");
                }
            }
        }

        #endregion
        
        #region ***Public Methods***
        /// <summary>
        /// Collects the input and output elements connected to the TimerController.
        /// </summary>
        public void UpdateTimerController()
        {
            // The collections are only built here and are neither stored nor returned.
            SimpleElementCollection processStreamList = new SimpleElementCollection();
            SimpleElementCollection processStreamListLinked = new SimpleElementCollection();
            processStreamList = GetConnectedElements(ConnectionFlow.Input);
            processStreamListLinked = GetConnectedElements(ConnectionFlow.Output);
        }

        #endregion

        #region ***Private Methods***
        /// <summary>
        /// Performs the XML Export
        /// TimerController properties and timer data are exported.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="doc"></param>
        /// <param name="psList"></param>
        /// <param name="psListLinked"></param>
        public void XmlTimerController(System.Xml.XmlNode node,System.Xml.XmlDocument doc, System.Collections.ArrayList psList, System.Collections.ArrayList psListLinked)
        {
            // Elements are created from node.OwnerDocument, and the doc argument is not used.
            System.Xml.XmlElement paramterListElement = node.OwnerDocument.CreateElement("ParameterList");
            System.Xml.XmlElement timerControllerElement = node.OwnerDocument.CreateElement("TimerControllerParameterList");

            // Booleans and enums are written with ToString(), so the export holds "True"/"False"
            // and the enum member names.
            CycadXml cox = new CycadXml();

            cox.AppendXmlParameterNode(paramterListElement, "Active", timerControllerOn.ToString(), "");
            cox.AppendXmlParameterNode(paramterListElement, "ControlPointID", controlPointID.ToString());
            cox.AppendXmlParameterNode(paramterListElement, "TimerControllerID", this.TimerControllerID.ToString());
            cox.AppendXmlParameterNode(paramterListElement, "Control Variable", this.controlVariable.Variable);
            cox.AppendXmlParameterNode(paramterListElement, "Cycle Period", cyclePeriod.Time);
            cox.AppendXmlParameterNode(paramterListElement, "Cycle Period Unit",cyclePeriod.Unit);
            cox.AppendXmlParameterNode(paramterListElement, "Initial Start", initialTime.Time);
            cox.AppendXmlParameterNode(paramterListElement, "Initial Start Unit", initialTime.Unit);  
            cox.AppendXmlParameterNode(paramterListElement, "Periodicity",periodicity.ToString());
            cox.AppendXmlParameterNode(paramterListElement, "Timer Control Type", controlType.ToString());
            cox.AppendXmlParameterNode(paramterListElement, "Value Unit", valueUnit);


            System.Xml.XmlElement timerActionListElement = node.OwnerDocument.CreateElement("TimerActionList");
            double dataValue1 = 0;
            double dataValue2 = 0;
            double dataValue3 = 0;

            // Each DataXYZ becomes one timer entry from its X, Y and Z values. ToString() uses the
            // current culture, so the decimal separator follows the machine settings.
            foreach (DataXYZ data in Data)
            {
                dataValue1 = data.X;
                dataValue2 = data.Y;
                dataValue3 = data.Z;
                cox.AppendXmlTimerParameterNode(timerActionListElement, dataValue1.ToString(), dataValue2.ToString(), dataValue3.ToString());
            }
            // timerActionListElement is also appended to node below. AppendChild moves a node that
            // already has a parent, so it ends up under node and timerControllerElement ends up
            // empty.
            timerControllerElement.AppendChild(timerActionListElement);

            node.AppendChild(paramterListElement);
            node.AppendChild(timerActionListElement);
        }

        /// <summary>
        /// Finds the ProcessStream number when searching for a given process stream id in a list.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="psList"></param>
        /// <param name="psLinked"></param>
        /// <returns></returns>
        private int matchIDwithNumber(int id, System.Collections.ArrayList psList, System.Collections.ArrayList psLinked)
        {
            // The first match in psList is used; psLinked is searched only when psList has none.
            // Returns -1 if neither list holds the ID.
            bool found = false;
            foreach (ProcessStream item1 in psList)
            {
                if (id == item1.ProcessStreamID)
                {
                    found = true;
                    return (item1.ProcessStreamNumber);
                }
            }
            if (!found)
            {
                foreach (ProcessStream item2 in psLinked)
                {
                    if (id == item2.ProcessStreamID)
                    {
                        found = true;
                        return (item2.ProcessStreamNumber);
                    }
                }
            }
            return (-1);
        }
        /// <summary>
        /// Finds the ProcessStream tag when searching for a given process stream id in a list.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="psList"></param>
        /// <param name="psLinked"></param>
        /// <returns></returns>
        private string matchIDwithTag(int id, System.Collections.ArrayList psList, System.Collections.ArrayList psLinked)
        {
            // Searches psList only and returns "" when nothing matches.
            foreach (ProcessStream item1 in psList)
            {
                if (id == item1.ProcessStreamID)
                {
                    return (item1.ProcessStreamTagAndPosition.ProcessStreamTag);
                }
            }
            return ("");
        }

        /// <summary>
        /// DrawShape - Overridden to draw the box with the T depicting a timer
        /// </summary>
        /// <param name="engine"></param>
        protected override void DrawShape(IRenderEngine engine)
        {
            Point2D point1 = new Point2D();
            point1.Y = this.BoundingRectangle.Top;
            point1.X = this.BoundingRectangle.Left;

            Point2D point2 = new Point2D();
            point2.Y = this.BoundingRectangle.Top;
            point2.X = this.BoundingRectangle.Right;

            Point2D point3 = new Point2D();
            point3.Y = this.BoundingRectangle.Bottom;
            point3.X = this.BoundingRectangle.Left;

            Point2D point4 = new Point2D();
            point4.Y = this.BoundingRectangle.Bottom;
            point4.X = this.BoundingRectangle.Right;

            // The width is Right minus Left and the height is Bottom minus Top, so the box fills
            // the bounding rectangle exactly.
            Rectangle2D rect = new Rectangle2D(point1.X, point1.Y, point2.X - point1.X, point3.Y - point1.Y);
            Rendering.DrawRectangle(engine, rect);

            // The "T" is laid out inside the full bounding rectangle, on top of the box.
            ParagraphText paragraph = new ParagraphText("T", this.BoundingRectangle);
            paragraph.RenderFill(engine.Graphics);
		}

        /// <summary>
        /// DrawText - Overridden to draw the description of the TimerController
        /// </summary>
        /// <param name="engine"></param>
        protected override void DrawText(IRenderEngine engine)
        {
            // Call the base class DrawText to draw the text that the user might 
            // have entered into the control using the InPlaceEditor.
            base.DrawText(engine);

            // If something exists in the description, draw the text
            if (this.timerControllerDescription != "" && this.TimerControllerDescription != " ")
            DrawTag(engine);


        }

        /// <summary>
        /// DrawTag - Draws the description of the TimerController
        /// </summary>
        /// <param name="engine"></param>
        private void DrawTag(IRenderEngine engine)
        {
            // The style and font are created fresh for each draw and disposed of afterwards.
            using (Style textStyle = new Style())
            {
                // A fixed 6-point size keeps the same face and style as the element's text.
                using (Font font = new Font(this.Style.TextProperties.Font.Name, 6, this.Style.TextProperties.Font.Style))
                {
                    textStyle.TextProperties.Font = font;

                    MeasurementUnit tagLineWeight = new MeasurementUnit(0.4, MeasurementUnitType.Millimeter);
                    textStyle.OutlineProperties.Color = this.Style.OutlineProperties.Color;
                    textStyle.OutlineProperties.Weight = new LineWeight(tagLineWeight);

                    engine.Graphics.SetStyle(textStyle);

                    //
                    // Create an empty paragraph text
                    //
                    ParagraphText text = new ParagraphText("", Rectangle2D.Empty);

                    //
                    // Set up a rectangle
                    //
                    text.Text = timerControllerDescription;
                    // Measured after SetStyle so the size reflects the 6-point font.
                    Size2D size = Rendering.MeasureString(engine, timerControllerDescription);

                    //
                    // Below the element, centered
                    //
                    text.BoundingRectangle = new Rectangle2D(this.BoundingRectangle.Center.X - (size.Width / 2), this.BoundingRectangle.Bottom + (size.Height / 2), size.Width, size.Height);

                    //
                    // Draw the rectangle, so that we see where the text goes
                    //
                    Rendering.DrawRectangle(engine, text.BoundingRectangle);

                    //
                    // Draw the text
                    //
                    Rendering.DrawString(engine, text.Text, text.BoundingRectangle);
                }
            }
        }


        #endregion

        #region ***Additional Methods***
        /// <summary>
        /// Called whenever the TimerController connection point or plugpoint connects and disconnects.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnConnected(IxdaLio.CycadDOM.ConnectivityEventArgs e)
        {

            // Call base element to make sure base element also performs 
            // what it needs to
			base.OnConnected (e);

            // Get all connected input and output elements
            ConnectionPointCollection connectionPoints = new ConnectionPointCollection();
            // datap and count2 are worked out in the loop below but are not used after it.
            DataPoint datap = null;
            SimpleElementCollection inputConnectedElements = new SimpleElementCollection();
            SimpleElementCollection outputConnectedElements = new SimpleElementCollection();

            inputConnectedElements = this.GetConnectedElements(ConnectionFlow.Input);
            outputConnectedElements = this.GetConnectedElements(ConnectionFlow.Output);


            bool datapointCollectionFound = false;
            int count = 0;
            int count2 = 0;

            // Check if the input has been connected
            if (e.ConnectionFlow == ConnectionFlow.Input)
            {
                // Look for the data point the connector is plugged into
                for (count = 0; count < inputConnectedElements.Count; count++)
                {
                    // An element that is not an IDataPointContainer has no data points to look in.
                    if (!(inputConnectedElements[count] is IDataPointContainer))
                        continue;
                    connectionPoints = (inputConnectedElements[count] as IDataPointContainer).Datapoints;
                    if (connectionPoints != null)
                    {
                        count2 = 0;
                        datapointCollectionFound = false;
                        foreach (DataPoint dp in connectionPoints)
                        {
                            // Compares data point names with the names of the connection points
                            // that the connector's plug points are glued to; the first match ends
                            // the search for this element.
                            foreach (PlugPoint plug in e.AffectedPlugPoint.Owner.PlugPoints)
                            {
                                ConnectionPoint conn =  plug.ConnectedTo;
                                if (dp.Name == conn.Name)
                                {
                                    datapointCollectionFound = true;
                                    datap = dp;
                                    break;
                                }
                            }
                            if (datapointCollectionFound)
                                break;
                            count2++;
                        }
                    }
                }

            }
            else if (e.ConnectionFlow == ConnectionFlow.Output)
            {

                // Only a DesignPoint output carries a design value; any other point keeps the
                // current controlVariable.
                if (e.ChangedConnectionPoint is DesignPoint)
                {
                    DesignValueAndUnit value = (e.ChangedConnectionPoint as DesignPoint).Design;
                    this.controlVariable = value;
                }

                // The control point ID is taken only when the owner of the changed point is a
                // process unit.
                Element element = (e.ChangedConnectionPoint as ElementPoint).Owner;

                if (element is IProcessUnit)
                    this.controlPointID = (element as IProcessUnit).ProcessUnitID;
            }
		}

        /// <summary>
        /// Called whenever the TimerController connection point can connect to a connection point.
        /// It ensures that only a one direction connection can be made.
        /// </summary>
        /// <param name="plugPoint"></param>
        /// <param name="connectionPoint"></param>
        /// <returns></returns>
        public override bool CanGlue(ElementPoint plugPoint, ElementPoint connectionPoint)
        {
            // Connections are refused when the plug point belongs to a ProcessStream, judged
            // either by its description or by its type.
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
        /// Called if the user wants to edit the text with the InPlaceTextEditor.
        /// </summary>
        /// <returns></returns>
        public override bool CanEditText()
        {
            // The text under the element comes from TimerControllerDescription, so the in-place
            // editor is switched off.
            return false;
        }

        /// <summary>
        /// Adds connection points to the element as they are added to the document.
        /// In this case it is the TimerController connection point.
        /// </summary>
        /// <param name="document"></param>
        protected override void OnAddToDiagram(Document document)
        {
            base.OnAddToDiagram(document);

            // Add output1 connection point if none exists, happens
            // after an element was instantiated.
            if (this.ConnectionPoints.Count == 0)
                this.ConnectionPoints.Add(output1);
        }

        /// <summary>
        /// Called whenever the size or position of the TimerController is changed, gives the TimerController a fixed size when its size is still in pixels (not sized yet).
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizePositionChanged(System.EventArgs e)
        {
            base.OnSizePositionChanged (e);
            // A size still in pixels (not sized yet) is replaced by a fixed 0.5
            // by 0.5 inch size.
            if (this.Size.GetUnitType() == MeasurementUnitType.Pixel)
            {
                // Setting Size here raises another size change, but the new size is in
                // inches, so the check fails and the calls stop.
                this.Size = new Size2D(new MeasurementUnit(0.5, MeasurementUnitType.Inch), new MeasurementUnit(0.5, MeasurementUnitType.Inch));
            }
        }
        /// <summary>
        /// Hooks the events for the different connection points for the TimerController.
        /// </summary>
        protected override void HookConnectionPointsEvents()
        {
            base.HookConnectionPointsEvents();
        }
        /// <summary>
        /// Called when a connection is established to a connection point on TimerController.
        /// </summary>
        /// <param name="connectionPoint"></param>
        /// <param name="plugPoint"></param>
        protected override void OnConnectedToPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
        {
            base.OnConnectedToPlugPoint(connectionPoint, plugPoint);

            if (plugPoint != null && connectionPoint.Type == ConnectionPointType.One
                && ((connectionPoint.Name == "Measurement")) && plugPoint.Owner is DesignConnector)
            {
                // The list is fetched but not used, so this branch has no effect.
                SimpleElementCollection connectedElements = this.GetConnectedElements(ConnectionFlow.Input);
            }
        }
        /// <summary>
        /// Called when the TimerController is connected to a connection point.
        /// </summary>
        /// <param name="plugPoint"></param>
        /// <param name="connectionPoint"></param>
        protected override void OnPluggedIntoConnectionPoint(PlugPoint plugPoint, ConnectionPoint connectionPoint)
        {
            base.OnPluggedIntoConnectionPoint(plugPoint, connectionPoint);
            return;
        }
        /// <summary>
        /// Called when the TimerController is disconnected from a connection point.
        /// </summary>
        /// <param name="connectionPoint"></param>
        /// <param name="plugPoint"></param>
        protected override void OnDisconnectedFromPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
        {
            base.OnDisconnectedFromPlugPoint(connectionPoint, plugPoint);
        }

        #endregion

        #region ***BaseObject***

        /// <summary>
        /// Make a shallow/imperfect copy of the custom TimerController element.
        /// </summary>
        /// <param name="shallowCopy">The shallow copy to clone into.</param>
        /// <param name="resetNontransferableData">Nullify all nontransferable properties of the copy?</param>
        protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
        {
            // Copies only what the base class copies; none of the timer fields are copied here.
            base.CloneInternals(shallowCopy, resetNontransferableData);



        }
        #endregion
    }
}
