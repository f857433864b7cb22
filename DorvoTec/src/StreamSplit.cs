using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Xml;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.CycadDOM.Design;
using IxdaLio.Serialization;
using FarPoint.Win.Spread;


namespace DorvoTec

{
	/// <summary>
	/// Draws a stream split (a tee) and and allows the properties of the stream split to be
	/// modifieded.            
	/// </summary>
	/// 
	[Serializable]
	[CustomElementType("Stream Split", "Dana", "Steady State", "Dynamic", "Common")]
	[Description("StreamSplit")]

	//Commenting out this class attribute will make this element unavailable to the user at runtime
	[CycadElement("Stream Split")]
	[TypeConverter(typeof(CycadElementTypeConverter))]
	public class StreamSplit : Custom2DElement, IProcessUnit, IDesignPointContainer, IProcessUnitDynamic, IStreamSplit, IXmlProcessUnitResults
	{
		private double splitFraction;					 //the fraction of the feed stream that reports to output 2
		private int streamOut;							 //the stream ID of the stream out
		bool active = true;
		private MassBalanceStream mbStreamIn = new MassBalanceStream();
		private MassBalanceStream mbStreamOut = new MassBalanceStream();
		private ConnectionPointCollection designPoints;
		private ControlPoint pTagControlPoint;
		private Point2D pTagControlPointOffset;
		protected string performance = "";
		protected ReactionExtList reactionExtList = new ReactionExtList();
		protected string reactions = "Reactions";
		protected TemperatureAndUnit temperature = new TemperatureAndUnit();			//the stream's temperature with unit type
		protected PressureAndUnit pressure = new PressureAndUnit();					//the stream's pressure with unit type
		private ConnectionPoint input1 = new ConnectionPoint(ConnectionPointType.Slave, ElementPointPositionType.MiddleLeft, "Inlet");
		private ConnectionPoint output1 = new ConnectionPoint(ConnectionPointType.Master, ElementPointPositionType.TopCenter, "Stream Out 1");
		private ConnectionPoint output2 = new ConnectionPoint(ConnectionPointType.Master, ElementPointPositionType.BottomCenter, "Stream Out 2");
		private DesignPoint designpt = new DesignPoint(ConnectionPointType.Slave, ElementPointPositionType.MiddleRight, "Design Point");
		
		protected int processUnitID = -1;				//the ID of the stream split
		protected string equipmentTag = "";				//the stream split's equipment tag
		protected string equipmentDescription = "";		//the steam split's equipment description
		protected string equipmentType = "";			//the steam split's equipment type
		System.Collections.ArrayList componentsList = new System.Collections.ArrayList();
		Point2D pTagControlPointLocation = new Point2D(0.5, 0.5, MeasurementUnitType.InchUnit);
		int versionBecauseIMessedUp;

		//Ctor    **************************************
		public StreamSplit()
		{
			// To ensure the outlines are consistent the weight is always half a point.
			// Note that any changes to these defaults are only done *before* the stream split is added to the page
			// the first time. This ensures that all stream splits are drawn to scale with respect to each other. Users
			// may change the properties of stream splits after they have been added to the page, but adding a new stream
			// split will cause a stream split with default properties to be constructed and the properties displayed in the
			// properties panel will be the defaults rather than the current values for the special characteristics of the
			// stream split.
            MeasurementUnit tempMu = new MeasurementUnit(0.5, MeasurementUnitType.PointUnit);
			// The constructor sets defaults only. Properties changed later on a placed unit do not
			// change what a new split gets.
			Style.OutlineProperties.Weight = new LineWeight(tempMu);

			// design points
			designPoints = new ConnectionPointCollection(this);
			// Makes sure the collection always starts with designpt as its single design point.
			if (designPoints.Count == 0)
			{
 				designPoints.Add(designpt);
			}
		}

		/// <summary>
		/// Called when this element is added to the diagram
		/// </summary>		
		protected override void OnAddToDiagram(Document document)
		{
			base.OnAddToDiagram (document);
			designpt.ComponentsList = componentsList;
			// Points are added only once. A unit that already has connection points, such as one
			// loaded from an archive, keeps them as they are.
			if (ConnectionPoints.Count == 0)
			{
				ConnectionPoints.Add (input1);
				ConnectionPoints.Add (output1);
				ConnectionPoints.Add (output2);
				ConnectionPoints.Add (designpt);
			}
			Point2D centerOffset;
			centerOffset = this.BoundingRectangle.Center;

			//user originally positions the stream splits with the pTagControlPoint at the default;
			//a placed tag (a copy, a split added again) keeps its offset
			if (pTagControlPointOffset == new Point2D())
				pTagControlPointOffset.Y = ((BoundingRectangle.Height/2) * 1.5);
			centerOffset.Offset(pTagControlPointOffset);
			pTagControlPointLocation = centerOffset;
		}

		/// <summary>
		/// Called when the element's size or position changes.
		/// </summary>
		/// <param name="e">Event argument</param>
		protected override void OnSizePositionChanged(EventArgs e)
		{
			// The base handles the move first. The tag location is then rebuilt from the new
			// centre, so the tag follows the element.
			base.OnSizePositionChanged(e);		

			// always want a fixed size for the stream split
			if (Size.GetUnitType() == MeasurementUnitType.Pixel)
			{
				MeasurementUnit height = new MeasurementUnit(0.75, MeasurementUnitType.InchUnit);
				MeasurementUnit width = new MeasurementUnit(0.75, MeasurementUnitType.InchUnit);
				base.Size = new Size2D(width, height);
			}

			// pTagControlPointOffset is relative to the element centre. Adding it here keeps the
			// tag at the same distance from the element after a move or resize.
			Point2D centerOffset = new Point2D (base.BoundingRectangle.Center.X, base.BoundingRectangle.Center.Y);
			centerOffset.X += pTagControlPointOffset.X;
			centerOffset.Y += pTagControlPointOffset.Y;

			pTagControlPointLocation = centerOffset;
		}

		/// <summary>
		/// Deserialization constructor
		/// </summary>
		/// <param name="archive">The archive to read from.</param>
		[Description("Constructor.")]
		protected StreamSplit(StructuredDeserializationArchive archive): base(archive)
		{
		}

		/// <summary>
		/// Serializes the object info part for the element.
		/// </summary>
		/// <param name="archive">The archive to write to.</param>
		[Description("Serializes the object info part for the element.")]
		protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
		{ 
			base.SerializeObjectInfo(archive);

			// The field order below must match DeserializeObjectInfo exactly. New fields go at the
			// end and are written with a version bump, so older archives still read up to the
			// point their version supports.
			archive.WriteVersion(2, 0, 0, 6);
			archive.Write (processUnitID);
			archive.Write(splitFraction);	
			archive.Write(streamOut);
			archive.Write(equipmentTag);
			archive.Write(equipmentDescription);
			// design points
			if (designPoints == null)
				archive.Write(0);
			else
			{
				// The count is written before the points so the reader knows how many objects to
				// take back. A null collection is written as a count of 0.
				archive.Write (designPoints.Count);
				for (int i=0; i < designPoints.Count; i++)
				{
					archive.WriteObject((DesignPoint) (designPoints[i]));
				}
			}
			// The current design point is written again after the collection and is read back
			// separately into designpt.
			archive.WriteObject(designpt);
			archive.Write(equipmentType);
			archive.Write(equipmentTag);			// ver 1002
			DomSerializationHelper.WritePoint2D(archive, pTagControlPointLocation);	// ver 1002
			archive.Write (active);					// ver 1003
			archive.WriteObject (reactionExtList);	// ver 2001
			archive.WriteObject (mbStreamIn);		// ver 2004
			archive.WriteObject (mbStreamOut);		// ver 2004
			archive.WriteObject (temperature);		// ver 2005
			archive.WriteObject (pressure);			// ver 2005
		}

		/// <summary>
		/// Deserializes the object info part for the element.
		/// </summary>
		/// <param name="archive">The archive to read from.</param>
		[Description("Deserializes the object info part for the element.")]
		protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
		{ 
			base.DeserializeObjectInfo(archive);

			// The version read here gates every optional field below. Each "greater than" test
			// matches the version comment on the same field in SerializeObjectInfo.
			int version = archive.ReadVersion(2, 0, 0, 6);
			// Kept so FixStreamSplit can tell, after loading, whether this unit came from an
			// archive older than 2.0.0.6.
			versionBecauseIMessedUp = version;
			processUnitID = archive.ReadInt32();
			splitFraction = archive.ReadDouble();
			streamOut = archive.ReadInt32();
			equipmentTag = archive.ReadString();
			this.EquipmentDescription = archive.ReadString();
			int designPointCount = 0;
			designPointCount = archive.ReadInt32();
			// A collection is created only when the archive holds at least one design point. With
			// a count of 0 and no collection, the loop is skipped.
			if (designPoints == null)
			{
				if (designPointCount > 0)
						designPoints = new ConnectionPointCollection(this);
			}
			if (designPoints != null)
			{
				for(int i=0; i<designPointCount;i++)
				{
					designpt = archive.ReadObject() as DesignPoint;
					if (designPoints != null)
					{
						designPoints.Add(designpt);
					}
				}
			}
			// This read consumes the separately written design point, so it replaces whatever the
			// loop above left in designpt.
			designpt = archive.ReadObject() as DesignPoint;
			if (version > DottedVersion.BuildVersion (1,0,0,0))
				equipmentType = archive.ReadString(); 
			if (version > DottedVersion.BuildVersion (1,0,0,1))
			{
				equipmentTag = archive.ReadString();
				pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
				// The tag's offset is not written: it is taken back from the place read, from the
				// centre OnSizePositionChanged places the tag from.
				pTagControlPointOffset = new Point2D(pTagControlPointLocation - BoundingRectangle.Center);
			}
			if (version > DottedVersion.BuildVersion (1,0,0,2))
				active = archive.ReadBoolean();
			if (version > DottedVersion.BuildVersion (2,0,0,0))
				reactionExtList = archive.ReadObject() as ReactionExtList;
			if (version > DottedVersion.BuildVersion (2,0,0,3))
			{
				mbStreamIn = archive.ReadObject() as MassBalanceStream;
				mbStreamOut = archive.ReadObject() as MassBalanceStream;
			}
			if (version > DottedVersion.BuildVersion (2,0,0,4))
			{
				temperature = archive.ReadObject() as TemperatureAndUnit;
				pressure = archive.ReadObject() as PressureAndUnit;
			}
		}

		public void FixStreamSplit ()
		{
			if (versionBecauseIMessedUp < DottedVersion.BuildVersion (2,0,0,6))
			{
				streamOut = this.GetOtherStreamOut();
			}
		}

		/// <summary>
		/// Returns 0 when "Stream Out 2" has no connection. The owner of the first plug point is
		/// cast to ProcessStream, so anything else plugged in there throws.
		/// </summary>
		int GetOtherStreamOut()
		{
			int strmOut = 0;
			foreach (ConnectionPoint connect in ConnectionPoints)
			{
				if (connect.Name == "Stream Out 2")
				{
					PlugPoint plugTo = null;
					if (connect.Connections.Count > 0)
					{
						plugTo = (PlugPoint) (connect.Connections[0]);
					}
					if (plugTo != null)
					{
						strmOut = ((ProcessStream) plugTo.Owner).ProcessStreamID;
					}
				}
			}
			return strmOut;
		}

		/// <summary>
		/// The visibility of the element
		/// </summary>
		[Category("Appearance")]
		[Description("Visibility")]
		[Hookable(true)]
		[Recordable(true)]
		[InvalidateOnChanged(true)]
		[MergableProperty(false)]
		[CycadElement]

		// Commenting out this attribute will make this property unavailable to the user at runtime
		public new bool Visible
		{
			get { return base.Visible; }
			set
			{
				if (base.Visible != value)
				{
					// Raise the right events, require an invalidate and record the value before we change it
					RaisePropertyChangingEvent ("Visible", false);

					// And change it
					base.Visible = value;

					// and raise the remaining events
					Invalidate();
					RaisePropertyChangedEvent ("Visible", false);
				}
			}
		}

		/// <summary>
		/// The style to apply to the element
		/// </summary>
		[Category("Appearance")]
		[Description("Style")]

		// Commenting out this attribute will make this property unavailable to the user at runtime
		[CycadElement]
		public new Style Style
		{
			get { return base.Style; }
			set
			{
				if (this.Style != value)
				{
					// Raise the right events, require an invalidate and record the value before we change it
					RaisePropertyChangingEvent ("Style", true);

					// And change it
					base.Style = value;

					// and raise the remaining events
					Invalidate();
					RaisePropertyChangedEvent ("Style", true);
				}
			}
		}

		/// <summary>
		/// The layers of the element
		/// </summary>
		[Category("Appearance")]
		[Description("Set the layer to which this drawing element belongs.")]
		[CycadElement]
		public new ElementLayerCollection Layers
		{
			get { return base.Layers; }
		}

		/// <summary>
		/// The size of the element
		/// </summary>
		[Category("Appearance")]
		[Description("Size")]

		// Commenting out this attribute will make this property unavailable to the user at runtime
		[CycadElement]
		public new Size2D Size
		{
			get { return base.Size; }
			set
			{
				if (base.Size != value)
				{
					// Raise the right events, require an invalidate and record the value before we change it
					RaisePropertyChangingEvent ("Size", false);

					// And change it
					base.Size = value;

					// and raise the remaining events
					Invalidate();
					RaisePropertyChangedEvent ("Size", false);
				}
			}
		}

		/// <summary>
		/// The opactity of the element
		/// </summary>
		[Category("Appearance")]
		[Description("Opacity")]

		// Commenting out this attribute will make this property unavailable to the user at runtime
		[CycadElement]
		public new float Opacity
		{
			get { return base.Opacity; }
			set
			{
				if (base.Opacity != value)
				{
					// Raise the right events, require an invalidate and record the value before we change it
					RaisePropertyChangingEvent ("Opacity", false);

					// And change it
					base.Opacity = value;

					// and raise the remaining events
					Invalidate();
					RaisePropertyChangedEvent ("Opacity", false);
				}
			}
		}

		/// <summary>
		/// The positioning of the element
		/// </summary>
		[Category("Appearance")]
		[Description("Pinpoint")]

		// Commenting out this attribute will make this property unavailable to the user at runtime
		[CycadElement]
		public new ElementPinPoint PinPoint
		{
			get { return base.PinPoint; }
			set
			{
				if (base.PinPoint != value)
				{
					// Raise the right events, require an invalidate and record the value before we change it
					RaisePropertyChangingEvent ("Pinpoint", false);

					// And change it
					base.PinPoint = value;

					// and raise the remaining events
					Invalidate();
					RaisePropertyChangedEvent ("Pinpoint", false);
				}
			}
		}

		[Category("Operating Conditions")]
		[Description("Temperature")]
		[Hookable(true)]
		[Recordable(true)]
		[InvalidateOnChanged(true)]
		[CycadElement]
		public TemperatureAndUnit Temperature
		{
			get { return temperature; }
			set
			{
				if (this.temperature != value)
				{
					RaisePropertyChangingEvent("Temperature", true);
					temperature = value;
					RaisePropertyChangedEvent("Temperature", true);
				}
			}
		}		

		[Category("Operating Conditions")]
		[Description("Pressure")]
		[Hookable(true)]
		[Recordable(true)]
		[InvalidateOnChanged(true)]
		[CycadElement]

		public PressureAndUnit Pressure
		{
			get { return pressure; }
			set
			{
				if (this.pressure != value)
				{
					RaisePropertyChangingEvent("Pressure", true);
					pressure = value;
					RaisePropertyChangedEvent("Pressure", true);
				}
			}
		}
		/// <summary>
		/// The number of this process unit that is being symbolized by this symbol.
		/// </summary>
		[Category("Process Unit")]
        [Description("The number of pieces of equipment that is represented by this symbol.")]
        public int NumberOf
        {
            // Always one piece of equipment. Values that are set are discarded.
            get { return 1; }
            set
            {
            }
        }

		[Browsable(false)]
		public DesignPoint DesignPoint
		{
			get {return designpt;}
			set 
			{
				if (designpt != value)
				{
					designpt = value;
				}
			}
		}

		[Category("Process Unit")]
		[CycadElement]
		public ConnectionPointCollection DesignPoints
		{
			get { return designPoints; }
			set
			{
				if (designPoints != value)
				{
					designPoints = value;
				}
			}
		}	

		[Browsable(false)]
		public ArrayList ComponentsList
		{
			set {componentsList = value;}
			get {return componentsList;}
		}

		// This property is not Browsable, hence will not appear on the Property Grid.
		[Browsable(false)]
		public override string FriendlyTypeName
		{
			get { return "Stream Split"; }
		}

		// This property is not Browsable, hence will not appear on the Property Grid.
		[Browsable(false)]
		public override string Description
		{
			get { return "Stream Split"; }
		}

		[Description("Set whether the unit is to be calculated.")]
		[CycadElement]
		[Category("Calculation")]
		public bool Active
		{
			get
			{
				return active;
			}
			set
			{
				if (active != value)
				{
					RaisePropertyChangingEvent ("Active");
					active = value;
					RaisePropertyChangedEvent ("Active");
				}
			}
		}

		[Editor(typeof(UIReactionEventEditor), typeof(UITypeEditor))]
		public string Reactions
		{
			get {return reactions;}
		}

		[Browsable(false)]
		public ReactionExtList ReactionList
		{
			get
			{
				if (reactionExtList!=null)
					return reactionExtList;
				else
					return null;
			}
			set
			{
				if (reactionExtList != value)
				{
					RaisePropertyChangingEvent ("ReactionList", true);
					reactionExtList = value;
					RaisePropertyChangedEvent ("ReactionList", true);
				}
			}
		}

		/// <summary>
		/// Id of the process unit
		/// </summary>
		[Category("Process Unit")]
		[Description("ID the the currect unit.")]
		[CycadElement]
		[ReadOnly(true)]
		public int ProcessUnitID
		{
			get {return processUnitID;}
			set
			{
				if (processUnitID != value)
				{
					processUnitID = value;
				}
			}
		}
		/// <summary>
		/// The output of the split stream on OutputStreamPointer2, expressed as a fraction of the non-split stream
		/// 0 = processOutputStreamPointer2 splits nothing and overhead recieves all the feed
		/// 1 = processOutputStreamPointer2 gets all the feed and overhead gets nothing
		/// Input Units: None
		/// </summary>
		[Category("Process Unit")]
		[Description("The fraction of the feed stream that reports to the Output 2 stream.")]
		[CycadElement]
		public double SplitFraction
		{
			get { return splitFraction; }
			// Values are clamped to the range 0 to 1. For example, 1.3 is stored as 1.0 and -0.2
			// is stored as 0. The changing event is raised before clamping, and a value equal to
			// the current one raises no events.
			set
			{
				if (splitFraction != value)
				{
					RaisePropertyChangingEvent ("Split Fraction");
					// Clamping happens after the equality test, so setting 5 while the value is
					// already 1 still raises both events.
					if (value > 1.0)
						value = 1.0;
					if (value < 0.0)
						value = 0;
					splitFraction = value;	
					RaisePropertyChangedEvent ("Split Fraction");
				}
			}
		}

		[Category("Process Unit")]
		[Description("Connection points for the connection of input and output streams to the unit")]
		[CycadElement]
		public ConnectionPointCollection ConnectionPoints
		{
			get { return base.ConnectionPoints; }
		}

		/// <summary>
		/// The Output stream number: the ID of the process stream connected to "Stream Out 1".
		/// </summary>
		[Category("Process Unit")]
		[Description("The Output stream number.")]
		[CycadElement]
		public int StreamOut
		{
			get {return streamOut;}
			set
			{
				if (streamOut != value)
				{
					streamOut = value;
				}
			}
		}
		/// <summary>
		/// A user defined text identifier for this piece of process equipment.
		/// </summary>
		[Category("Process Unit")]
		[Description("Gets or sets the ProcessUnitID value.")]
		[CycadElement]
		[Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
		public string EquipmentTag
		{
			get {return equipmentTag;}
			set
			{
				if (this.equipmentTag != value)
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
			get {return equipmentDescription;}
			set
			{
				if (equipmentDescription != value)
				{
					equipmentDescription = value;
					Invalidate();
				}
			}
		}

		[Category("Process Unit")]
		[Description("The type, model or additional name of the equipment.")]
		[CycadElement]
		[Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
		public string EquipmentType
		{
			get {return equipmentType;}
			set
			{
				if (this.equipmentType != value)
				{
					equipmentType = value;
					Invalidate();
				}
			}
		}

		public MassBalanceStream MBStreamIn
		{
			get{return mbStreamIn;}
			set{mbStreamIn=value;}
		}
		public MassBalanceStream MBStreamOut
		{
			get{return mbStreamOut;}
			set{mbStreamOut=value;}
		}
		public string Performance
		{
			get{return performance;}
			set{performance=value;}
		}

		/// <summary>
		/// equipmentTag control point
		/// Get and set the position of the equipmentTag control point
		/// </summary>		
		[ReadOnly(true)]
		[Category("Process Unit")]
		[Description("Position of the TagControlPoint")]
		public Point2D EquipmentTagControlPoint
		{
			get {return this.pTagControlPointLocation;}
			set
			{
				Point2D location = value;
				if (this.pTagControlPointLocation != location)
				{
					this.RaisePropertyChangingEvent ("pTagControlPoint");

					this.RaiseSizePositionChangingEvent ();

					pTagControlPointLocation = location;

					RaiseSizePositionChangedEvent ();

					RaisePropertyChangedEvent ("pTagControlPoint");
				}
			}
		}
		protected override ControlPointCollection BuildControlPoints()
		{
			ControlPointCollection controlPoints = base.BuildControlPoints ();
			// The tag control point is created only once and then reused, so it keeps the same
			// identity for the callback comparisons below.
			if (pTagControlPoint == null)
			{
				// The position is Custom, so its location comes from
				// GetElementPointLocationCallback rather than from the frame.
				pTagControlPoint = new ControlPoint( ElementPointPositionType.Custom, Point2DExtended.Empty);
				pTagControlPoint.FillColor = Color.Yellow;
			}
			controlPoints.Add (pTagControlPoint);
			return controlPoints;
		}

		public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
		{
			if (elementPoint == pTagControlPoint)
			{
				return true;
			}
			else
			{
				return base.GetElementPointCallbackSupported (elementPoint);
			}
		}

		public override Point2D GetElementPointLocationCallback (ElementPoint elementPoint)
		{
			if (elementPoint == pTagControlPoint)
			{
				return pTagControlPointLocation;
			}
			else
			{
				return base.GetElementPointLocationCallback (elementPoint);
			}
		}

		public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset)
		{
			// Every element point is reported as movable with any offset. Only the tag point is
			// actually moved in MoveElementPointCallback.
			return true;
		}

		public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
		{
			if (elementPoint == pTagControlPoint)
			{
				Point2D nPoint = EquipmentTagControlPoint;
				nPoint.Offset (offset);
				// The offset is stored relative to the centre, not as an absolute position, so
				// OnSizePositionChanged can move the tag along with the element.
				pTagControlPointOffset.X = nPoint.X - BoundingRectangle.Center.X;
				pTagControlPointOffset.Y = nPoint.Y - BoundingRectangle.Center.Y;
				// Going through the property raises the property and size/position events that a
				// tag move needs.
				EquipmentTagControlPoint = nPoint;				
			}
		}

		//IXmlProcessUnit functions************************************************

		public void XmlProcessUnit(XmlNode node, XmlDocument doc)
		{
			// Temperature and pressure are written as text together with their unit. Split
			// fraction and stream ID go out unitless, and reactions follow in the same list.
			XmlElement ParameterList = node.OwnerDocument.CreateElement("ParameterList");

			CycadXml XmlData = new CycadXml();
			XmlData.AppendXmlParameterNode(ParameterList, "Split Fraction", splitFraction.ToString(), "");
			XmlData.AppendXmlParameterNode (ParameterList, "Stream", streamOut.ToString(), "");
			XmlData.AppendXmlParameterNode (ParameterList, "Temperature", Temperature.Temperature, Temperature.Unit);
			XmlData.AppendXmlParameterNode (ParameterList, "Pressure", Pressure.Pressure, Pressure.Unit);

			reactionExtList.XmlWriteReactions (ParameterList);

			node.AppendChild(ParameterList);
		}
		public void XmlProcessUnitResults (System.Xml.XmlNode nodeP)
		{
			int numDecimals = 4;
			string tempStr = "{0:f" + numDecimals.ToString() + "}";

			// Only the Temperature and Pressure entries of the returned parameter list are read
			// back. Other names are ignored.
			System.Xml.XmlNode ParameterListWrite = nodeP.SelectSingleNode("ParameterList");
			if (ParameterListWrite != null)
			{
				System.Xml.XmlNodeList nodelist = ParameterListWrite.ChildNodes;
				if (nodelist != null)
				{
					for (int i=0; i < nodelist.Count; i++)
					{
						System.Xml.XmlNode node = nodelist.Item(i);
						System.Xml.XmlNode nodeNameW = node.SelectSingleNode ("Name");
						System.Xml.XmlNode nodeValueW = node.SelectSingleNode ("Value");
							if (nodeNameW != null && nodeNameW.InnerText == "Temperature")
							{
								Temperature.Temperature = String.Format (tempStr, nodeValueW.InnerText);
							}
							if (nodeNameW != null && nodeNameW.InnerText == "Pressure")
							{
								Pressure.Pressure = String.Format (tempStr, nodeValueW.InnerText);
							}
					}
				}
			}
		}
		//end IXmlProcessUnit functions************************************************

		public int EquipmentList(int row, int col, SheetView shv)
		{
			// This unit adds no equipment list rows, so the next writer starts at the same row.
			return row;
		}

		private string VolumeToUnit()
		{
			MassAndEnergyFlowsProcessUnit MassAndEnergyFlowsProcessUnit = new MassAndEnergyFlowsProcessUnit();
			int numDecimals = 2;
			string tempStr = "{0:f" + numDecimals.ToString() + "}";
			double volumeUO = MassAndEnergyFlowsProcessUnit.VolumeToUnit(this);
			string unitO = MassAndEnergyFlowsProcessUnit.ProcessStreamVolumeUnits ();
			return String.Format (tempStr, volumeUO) + ", " + unitO;
		}

		private string VolumeDesignToUnit()
		{
			MassAndEnergyFlowsProcessUnit MassAndEnergyFlowsProcessUnit = new MassAndEnergyFlowsProcessUnit();
			int numDecimals = 2;
			string tempStr = "{0:f" + numDecimals.ToString() + "}";
			double volumeUO = MassAndEnergyFlowsProcessUnit.VolumeDesignToUnit(this);
			string unitO = MassAndEnergyFlowsProcessUnit.ProcessStreamVolumeUnits ();
			return String.Format (tempStr, volumeUO) + ", " + unitO;
		}

		/// <summary>
		/// The split fraction row goes one row below the given row. Columns 3 and 4 of the rows
		/// from the start up to the row after it are left-aligned, then the reactions are written.
		/// The returned row leaves one blank row after the reactions.
		/// </summary>
		public int ProcessDesignCriteria(int row, SheetView pdc)
		{
			int localRow = 0;
			localRow = row;
			localRow ++;
			pdc.Cells[localRow, 1].Text = "Split Fraction";
			pdc.Cells[localRow, 3].Text = this.splitFraction.ToString();
			pdc.Cells[localRow, 4].Text = "fraction";
			localRow ++;
			// For example, with row = 10 the fraction goes on row 11 and rows 10 to 12 are
			// aligned.
			for (int i = row; i <= localRow; i++)
			{
				pdc.Cells[i, 3].HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Left;
				pdc.Cells[i, 4].HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Left;
		  }		  
		  
		  ArrayList reactList = new ArrayList();
		  foreach (Reaction R in reactionExtList.ReactionList)
		  {
			  reactList.Add (R);
		  }
		  localRow = reactionExtList.WriteReactionsPDC(localRow, pdc, reactionExtList.ReactionList);

		  localRow ++;
			return localRow;
		}

		protected override void DrawShape(IRenderEngine engine)
		{
			Point2D endPoint = new Point2D();
			Point2D midPoint = new Point2D();
			Point2D arrowPoint = new Point2D();
			Point2D arrowPointDown = new Point2D();
			Point2D arrowPointRight = new Point2D();
			Point2D arrowPointLeft = new Point2D();

			// draw the stream split's in-line connection
			endPoint.X = BoundingRectangle.Left;
			endPoint.Y = BoundingRectangle.Top;
			midPoint.X = BoundingRectangle.Center.X;
			midPoint.Y = BoundingRectangle.Top;
			Line Connection = new Line (endPoint, midPoint);

			//.....up through the first Slave connector
			endPoint.X = BoundingRectangle.Right;
			endPoint.Y = BoundingRectangle.Top;
			midPoint.X = BoundingRectangle.Center.X;
			midPoint.Y = BoundingRectangle.Top;
			Line UpConnectOne = new Line (endPoint, midPoint);

			endPoint.X = BoundingRectangle.Center.X;
			endPoint.Y = BoundingRectangle.Bottom;
			midPoint.X = BoundingRectangle.Center.X;
			midPoint.Y = BoundingRectangle.Top;
			Line UpConnectTwo = new Line (endPoint, midPoint);		
			
			engine.DrawGeometryPrimitive (Connection);
			engine.DrawGeometryPrimitive (UpConnectOne);
			engine.DrawGeometryPrimitive (UpConnectTwo);

			// draw the stream split signal with the direction and terminator depending on the actual position of the connector
			MeasurementUnit arrowHeightHalf = new MeasurementUnit (2.0/0.75, MeasurementUnitType.Pixels);
			MeasurementUnit arrowBaseHalf = new MeasurementUnit (arrowHeightHalf.Value/4, MeasurementUnitType.Pixels);

			Polyspline composite = new Polyspline();
            bool slaveFound = false;
			ConnectionPoint master = null;
			// Only the first Slave point found decides where the arrow is drawn. Its position type
			// picks one of the three branches below.
			foreach(ConnectionPoint cp in ConnectionPoints)
			{
				if (cp.Type == ConnectionPointType.Slave)
				{
					slaveFound = true;
					master = cp;
					break;
				}
			}
			
		    // With no Slave point there is no arrow, and the fill and outline below are skipped as
		    // well.
		    if (slaveFound)
			{
					if (master.PositionType == ElementPointPositionType.TopCenter)
					{ 
							arrowPoint = Connection.EndPoint;
							arrowPointLeft.X = arrowPoint.X - arrowHeightHalf;
							arrowPointLeft.Y = arrowPoint.Y + arrowBaseHalf;	
							Line ArrowLeft = new Line(arrowPoint, arrowPointLeft);
							arrowPoint.X = arrowPointLeft.X;
							arrowPoint.Y = arrowPoint.Y - arrowBaseHalf;
							Line ArrowRight = new Line(arrowPointLeft, arrowPoint);
							Line ArrowConnect = new Line (arrowPoint, Connection.EndPoint);
							composite.AddToTail (ArrowLeft);					// draws arrow from ArrowLeft		
							composite.AddToTail (ArrowRight);					// to ArrowRight
							composite.AddToTail (ArrowConnect);					// to arrow connect
							composite.CloseFigure(engine);
					} 
					if (master.PositionType == ElementPointPositionType.MiddleLeft)
					{ 
							arrowPoint = UpConnectOne.EndPoint;
							arrowPointDown.X = arrowPoint.X + arrowBaseHalf;
							arrowPointDown.Y = arrowPoint.Y + arrowHeightHalf;
							Line ArrowDown = new Line(arrowPoint, arrowPointDown);
							arrowPoint.X = arrowPoint.X - arrowBaseHalf;
							arrowPoint.Y = arrowPointDown.Y;
							Line ArrowRight = new Line(arrowPointDown, arrowPoint);
							Line ArrowConnectOne = new Line(arrowPoint, UpConnectOne.EndPoint);
							composite.AddToTail (ArrowDown);
							composite.AddToTail (ArrowRight);
							composite.AddToTail (ArrowConnectOne);
							composite.CloseFigure(engine);

					}
					if (master.PositionType == ElementPointPositionType.BottomCenter)
					{ 
							arrowPoint = UpConnectTwo.EndPoint;
							arrowPointRight.X = arrowPoint.X + arrowHeightHalf;
							arrowPointRight.Y = arrowPoint.Y + arrowBaseHalf;
							Line ArrowRight = new Line(arrowPoint, arrowPointRight);
							arrowPoint.X = arrowPointRight.X;
							arrowPoint.Y = arrowPoint.Y - arrowBaseHalf;
							Line ArrowDown = new Line(arrowPointRight, arrowPoint);
							Line ArrowConnectTwo = new Line(arrowPoint, UpConnectTwo.EndPoint);
							composite.AddToTail (ArrowRight);
							composite.AddToTail (ArrowDown);
							composite.AddToTail (ArrowConnectTwo);
							composite.CloseFigure(engine);
					}
					
					// Paint the fill and outline of the unit
					using (Style style = new Style())
					{
						// The arrow is filled with the outline colour and drawn with a thin line
						// and flat caps, so it appears solid at any outline weight.
						style.FillProperties = this.Style.FillProperties; 
						style.FillProperties.Color = this.Style.OutlineProperties.Color;;  //uses colour of outline
						style.OutlineProperties = this.Style.OutlineProperties;
						style.OutlineProperties.EndCap = LineCap.Flat;
						style.OutlineProperties.Weight = new LineWeight (LineWeightType.Thin) ;

						engine.Graphics.SetStyle(style);
						engine.FillGeometryPrimitive (composite);
						engine.DrawGeometryPrimitive(composite);
					}		
			}
			
		}

		protected override void DrawText(IRenderEngine engine)
		{
			base.DrawText (engine);

			// The tag is not drawn when it is empty or a single space.
			if (equipmentTag !="" && equipmentTag != " ")
				RotateTag (engine);
		}

		private void RotateTag (IRenderEngine engine)
		{
			using (Style tagStyle = new Style())
			{
				tagStyle.TextProperties.VerticalAlignment = VerticalAlignment.Top;
				tagStyle.TextProperties.HorizontalAlignment = StringAlignment.Near;
				tagStyle.OutlineProperties.Weight = LineWeight.Thin;

				// A new Font is built from the element's text style and disposed after drawing, so
				// the element's own font is never handed to the tag style.
				using (Font font = new Font (Style.TextProperties.Font.Name, Style.TextProperties.Font.Size, Style.TextProperties.Font.Style))
				{
					tagStyle.TextProperties.Font = font;
					engine.Graphics.SetStyle(tagStyle);
					IRenderGraphics g = engine.Graphics;

					// Text to display
					ParagraphText pText = new ParagraphText("", Rectangle2D.Empty);
					pText.Text = equipmentTag;
			
					// Size of string
					Size2D MSize = engine.MeasureString (equipmentTag);

					// Where we want to display it
					pText.BoundingRectangle = new Rectangle2D(
						(InternalUnit) (EquipmentTagControlPoint.X - (MSize.Width / 2)),
						(InternalUnit) (EquipmentTagControlPoint.Y - (MSize.Height / 2)),
						(InternalUnit) MSize.Width,
						(InternalUnit) MSize.Height);

					// The angle we want it to be displayed at
					Angle rot = new Angle(0, AngleUnitType.Degrees);

					// Save the existing state which has no transforms set
					IRenderGraphicsState state = g.SaveState();

					// The transform we want to display our drawing element with
					TransformOperationQueue tq = new TransformOperationQueue();
					// Rotation point
					Point2D rotPoint = new Point2D();
					if (pText != null)
					{
						rotPoint = CoordinateConverter.WorldToPage(this, pText.BoundingRectangle.Center);
					}
					if (pText == null) return;

					// Set the transformation into the state...
					// We wish to rotate about the centre of our text block we want to display
					tq.Enqueue (new TransformRotate(rot, rotPoint));

					// Set our queue of transform operations to a composite transform matrix
					g.Transform = tq.GetCompositeMatrix(g.UnitType);

					// Setup the pen and brush to draw with
					g.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.5, MeasurementUnitType.PointUnit));

					// Finally render our text...
					CoordinateConverter.WorldToPage(this, (IGeometryPrimitive) pText).RenderFill(g);
					// An outline is also drawn around the text box, with a weight of 0.5 pt.
					CoordinateConverter.WorldToPage(this, (IGeometryPrimitive) pText.BoundingRectangle).RenderOutline(g);

					// Restore the graphics back to its original state
					g.RestoreState(state);
				}
			}
		}
		protected override void OnConnectedToPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
		{
			base.OnConnectedToPlugPoint(connectionPoint, plugPoint);

			// If we are connecting to a plugpoint then set the plugpoints LineCap to Flat
			if (plugPoint != null && connectionPoint.Type == ConnectionPointType.Slave)
			{
				plugPoint.Owner.Style.OutlineProperties.EndCap = LineCap.Flat;
			}

			// Only "Stream Out 1" drives streamOut. On connect it takes the ID of the plugged
			// stream, whose owner must be a ProcessStream for the cast to work.
			if (plugPoint != null && connectionPoint.Type == ConnectionPointType.Master && connectionPoint.Name == "Stream Out 1")
			{
				streamOut = (((ProcessStream) (plugPoint.Owner)).ProcessStreamID);
			}
		}

		protected override void OnDisconnectedFromPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
		{
			base.OnDisconnectedFromPlugPoint(connectionPoint, plugPoint);

			if (plugPoint != null && connectionPoint.Type == ConnectionPointType.Master && connectionPoint.Name == "Stream Out 1")
			{
				// -1 marks an unconnected outlet 1. GetOtherStreamOut uses 0 for the same state on
				// outlet 2.
				streamOut = -1;
			}

			// If we are disconnecting from a plugpoint then set the plugpoints LineCap to a filled arrow
			if (plugPoint != null && connectionPoint.Type == ConnectionPointType.Slave)
			{
				plugPoint.Owner.Style.OutlineProperties.EndCap = LineCap.ArrowFilled;
			}
		}

		#region Code for cloning this object.

		protected override void CloneInternals(IxdaLio.CycadDOM.BaseObject shallowCopy, bool resetNontransferableData)
		{
			base.CloneInternals(shallowCopy, resetNontransferableData);

			// Copying the tag location and its offset makes a clone show its tag where the source
			// had it, instead of at the default.
			if (!(shallowCopy is StreamSplit))
				return;

			//set points controlled by user updates
			(shallowCopy as StreamSplit).pTagControlPointLocation = this.pTagControlPointLocation;		// restore the moved tag to the last point where it resided
			(shallowCopy as StreamSplit).pTagControlPointOffset = this.pTagControlPointOffset;
		}
		#endregion

		public override bool CanEditText()
		{
			// In-place text editing is turned off. The tag is edited through EquipmentTag.
			return false;
		}
	}
}
