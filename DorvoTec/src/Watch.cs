/*
 * Shows a measurement from one process stream, or a ratio or conversion between two streams, as a
 * block of text on a diagram. Connecting a source to the "Measurement" or "Measurement2" input
 * copies that source's data-point settings and ID into this element's fields. UpdateMeasurement
 * and UpdateMeasurement2 then find the stream on the page by that ID and store its current value
 * as a string. UpdateText or UpdateText2 formats those strings into pText, which DrawText draws;
 * DrawShape builds pText first if it is still null. The measurement2 flag is set by connecting the
 * second input and cleared by disconnecting it, and it chooses between single-value text and
 * two-value text. The settings are saved through the archive methods, and XmlWatch writes them out
 * as XML parameters.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Xml;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.CycadDOM.Design;
using IxdaLio.CycadDOM.Library;
using IxdaLio.Serialization;
using System.Windows.Forms;

namespace DorvoTec
{
	/// <summary>
	/// Watch view element.
	/// </summary>
	[CustomElementType("Watch", "Jordan", "Deprecated"),
	System.ComponentModel.Description("Watch"),
	CycadElement("Watch"),
	System.ComponentModel.TypeConverter(typeof(CycadElementTypeConverter))]
	public class Watch : Custom2DElement
	{
		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		public Watch()
			: base()
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		protected Watch(StructuredDeserializationArchive archive)
			: base(archive)
		{
		}

		#endregion

		#region Protected methods

		/// <summary>
		/// Serializes the object info part for the element.
		/// </summary>
		/// <param name="archive"></param>
		protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
		{
			// Do not remove:
			base.SerializeObjectInfo(archive);

			// The write order here must match the read order in DeserializeObjectInfo field for
			// field. measurementValue and measurement2Value are not written; they are recomputed
			// from the page after loading. measurementPointTag has no public property but is still
			// saved, so the stream tag survives a reload.
			archive.WriteVersion(2, 0, 0, 1);
			archive.Write(measurementPoint);
			archive.Write(measurementPointID);
			archive.Write(measurementPointTag);
			archive.Write(measurementPointType);
			// The variable is written as an object so that its variable name, unit, required value
			// and component are kept together. ReadObject restores it on load.
			archive.WriteObject(measurementVariable);
			archive.Write(measurement2Point);
			archive.Write(measurement2PointID);
			archive.Write(measurement2PointTag);
			archive.Write(measurement2PointType);
			archive.WriteObject(measurement2Variable);
			// The flag is saved so that a reloaded watch with two inputs goes straight back to
			// ratio or conversion text.
			archive.Write(measurement2);
			archive.Write(watchDescription);
			archive.Write(watchID);
			// decimals is written last because it was the newest field. The reader relies on that
			// position to skip it for older data.
			archive.Write(decimals);
		}

		/// <summary>
		/// Deserializes the object info part for the element.
		/// </summary>
		/// <param name="archive"></param>
		protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
		{
			// Do not remove:
			base.DeserializeObjectInfo(archive);

			// ReadVersion returns the version stored in the archive. That value decides below
			// whether the decimals field is present.
			int version = archive.ReadVersion(2, 0, 0, 1);

			measurementPoint = archive.ReadString();
			measurementPointID = archive.ReadString();
			measurementPointTag = archive.ReadString();
			measurementPointType = archive.ReadString();
			// If the stored object is not a VariableValueAndUnit, the "as" cast leaves the field
			// null rather than throwing. UpdateText checks for null and then leaves out the
			// variable lines.
			measurementVariable = archive.ReadObject() as VariableValueAndUnit;
			measurement2Point = archive.ReadString();
			measurement2PointID = archive.ReadString();
			measurement2PointTag = archive.ReadString();
			measurement2PointType = archive.ReadString();
			measurement2Variable = archive.ReadObject() as VariableValueAndUnit;
			measurement2 = archive.ReadBoolean();
			watchDescription = archive.ReadString();
			watchID = archive.ReadInt32();
			if (version > DottedVersion.BuildVersion(1, 0, 0, 0))
			{
				decimals = archive.ReadInt32();
			}
		}

		#endregion


		#region Public properties

		/// <summary> The element´s drawingstyle. </summary>
		[System.ComponentModel.Category("Appearance"),
		System.ComponentModel.Description("Visibility"),
		Hookable(true),
		Recordable(true),
		InvalidateOnChanged(true),
		System.ComponentModel.MergableProperty(false),
		CycadElement()]
		public new bool Visible
		{
			get
			{
				return base.Visible;
			}
			set
			{
				// An unchanged value raises no events and causes no redraw. A changed value is set
				// and invalidated between the changing and changed events, so listeners see the
				// old state and then the new one.
				if (base.Visible != value)
				{
					base.RaisePropertyChangingEvent("Visible", false);
					{
						base.Visible = value;
						this.Invalidate();
					}
					base.RaisePropertyChangedEvent("Visible", false);
				}
			}
		}

		/// <summary>
		/// Returns the element style.
		/// </summary>
		[System.ComponentModel.Category("Appearance"),
		System.ComponentModel.Description("Style"),
		CycadElement()]
		public new IxdaLio.CycadDOM.Style Style
		{
			get
			{
				return base.Style;
			}
			set
			{
				// This is the same changing/changed pattern as Visible, but true is passed to both
				// events, unlike the other appearance properties.
				if (this.Style != value)
				{
					base.RaisePropertyChangingEvent("Style", true);
					{
						base.Style = value;
						this.Invalidate();
					}
					base.RaisePropertyChangedEvent("Style", true);
				}
			}
		}

		/// <summary>
		/// Gets the layers to which this element belongs.
		/// </summary>
		[System.ComponentModel.Category("Appearance"),
		System.ComponentModel.Description("Set the layer to which this drawing element belongs."),
		CycadElement()]
		public new ElementLayerCollection Layers
		{
			get
			{
				// The getter only passes through to the base collection. It is re-declared so that
				// the attributes above apply to it.
				return base.Layers;
			}
		}

		/// <summary> The element´s gloabl size. </summary>
		[System.ComponentModel.Category("Appearance"),
		System.ComponentModel.Description("Size"),
		CycadElement()]
		public new IxdaLio.CycadDOM.Geometry2D.Size2D Size
		{
			get
			{
				return base.Size;
			}
			set
			{
				// Size, Opacity and PinPoint below all follow the Visible pattern: compare, raise
				// changing, assign, invalidate, raise changed.
				if (base.Size != value)
				{
					base.RaisePropertyChangingEvent("Size", false);
					{
						base.Size = value;
						this.Invalidate();
					}
					base.RaisePropertyChangedEvent("Size", false);
				}
			}
		}

		/// <summary> The element´s opacity. </summary>
		[System.ComponentModel.Category("Appearance"),
		System.ComponentModel.Description("Opacity"),
		CycadElement()]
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
					base.RaisePropertyChangingEvent("Opacity", false);
					{
						base.Opacity = value;
						this.Invalidate();
					}
					base.RaisePropertyChangedEvent("Opacity", false);
				}
			}
		}

		/// <summary> The element´s pinpoint. </summary>
		[System.ComponentModel.Category("Appearance"),
		System.ComponentModel.Description("Pinpoint"),
		CycadElement()]
		public new IxdaLio.CycadDOM.ElementPinPoint PinPoint
		{
			get
			{
				return base.PinPoint;
			}
			set
			{
				if (base.PinPoint != value)
				{
					base.RaisePropertyChangingEvent("Pinpoint", false);
					{
						base.PinPoint = value;
						this.Invalidate();
					}
					base.RaisePropertyChangedEvent("Pinpoint", false);
				}
			}
		}

		/// <summary>
		/// This list holds the ProcessComponent entries that OnAddToDiagram turns into Separation
		/// rows in selectedList.
		/// </summary>
		System.Collections.ArrayList componentsList = new System.Collections.ArrayList();
		[System.ComponentModel.Browsable(false)]
		public System.Collections.ArrayList ComponentsList
		{
			get { return componentsList; }
			set
			{
				// The new list is also handed to the current measurement variable so both share
				// the same list. A variable assigned later through MeasurementVariable does not
				// receive it.
				componentsList = value;
				if (measurementVariable != null)
					measurementVariable.ComponentList = value;
			}
		}
		ArrayList selectedList = new ArrayList();
		[System.ComponentModel.Browsable(false)]
		public ArrayList SelectedList
		{
			// The getter returns the field as it is, so it yields null only after SelectedList has
			// been set to null.
			get { if (selectedList != null) return selectedList; else return null; }
			set
			{
				if (selectedList != value)
				{
					// The events are raised under the name "Selected", not the property name, and
					// only when a different list reference is assigned.
					base.RaisePropertyChangingEvent("Selected", true);
					selectedList = value;
					base.RaisePropertyChangedEvent("Selected", true);
				}
			}
		}
		/// <summary>
		/// decimals is the number of digits after the point in the displayed values. UpdateText
		/// builds "{0:f3}" from the default 3, so 12.34567 shows as "12.346". Changing it raises no
		/// events and does not redraw.
		/// </summary>
		int decimals = 3;
		[System.ComponentModel.Description("The number of decimal points provided in the data."),
		System.ComponentModel.Category("Watch"),
		CycadElement()]
		public int Precision
		{
			get { return decimals; }
			set
			{
				if (decimals != value)
				{
					decimals = value;
				}
			}
		}
		/// <summary>
		/// The default of -1 stands for a watch with no ID assigned. The ID is saved with the
		/// element.
		/// </summary>
		int watchID = -1;
		[System.ComponentModel.Description("The ID of the Watch."),
		System.ComponentModel.Category("Watch"),
		CycadElement()]
		public int  WatchID
		{
			get { return watchID; }
			set
			{
				if (watchID != value)
				{
					watchID = value;
				}
			}
		}

		/// <summary>
		/// The text is edited through a multiline editor in the property grid and saved with the
		/// element. It is not part of the drawn text.
		/// </summary>
		string watchDescription = string.Empty;
		[System.ComponentModel.Description("Description of the design action"),
		System.ComponentModel.Category("Watch"),
		System.ComponentModel.Editor(typeof(IxdaLio.CycadDOM.Design.MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor)),
		CycadElement()]
		public string WatchDescription
		{
			get { return watchDescription; }
			set
			{
				if (watchDescription != value)
				{
					watchDescription = value;
				}
			}
		}

		string measurementPoint = string.Empty;
		/// <summary>
		/// The grid shows this as read-only, but code can still set it. OnConnected stores the
		/// unit's Description here and OnConnectedToPlugPoint stores the stream's Description.
		/// </summary>
		[System.ComponentModel.Description("Stream or unit where data is collected"),
		System.ComponentModel.Category("Measurement"),
		CycadElement(),
		System.ComponentModel.ReadOnly(true)]
		public string MeasurementPoint
		{
			get { return measurementPoint; }
			set
			{
				if (measurementPoint != value)
				{
					measurementPoint = value;
				}
			}
		}

		/// <summary>
		/// This tag is put into the drawn text ("Stream &lt;tag&gt;") and is set only when a stream
		/// is connected to the first input.
		/// </summary>
		string measurementPointTag = string.Empty;

		/// <summary>
		/// For a stream, this holds ProcessStreamID as a string. For a unit, it holds
		/// ProcessUnitID. UpdateMeasurement compares it as a string against each stream's ID, and
		/// ProcessStreamRemoved and ProcessUnitRemoved renumber it.
		/// </summary>
		string measurementPointID = string.Empty;
		[System.ComponentModel.Description("Unique identifier for stream or unit where data is collected"),
		System.ComponentModel.Category("Measurement"),
		CycadElement(),
		System.ComponentModel.ReadOnly(true)]
		public string MeasurementPointID
		{
			get { return measurementPointID; }
			set
			{
				if (measurementPointID != value)
				{
					measurementPointID = value;
				}
			}
		}

		/// <summary>
		/// The value is "ProcessStream" or "ProcessUnit", depending on which connection path filled
		/// it. That value decides how XmlWatch and the removal methods treat the ID.
		/// </summary>
		string measurementPointType = string.Empty;
		[System.ComponentModel.Description("Type of stream or unit where data is collected"),
		System.ComponentModel.Category("Measurement"),
		CycadElement(),
		System.ComponentModel.ReadOnly(true)]
		public string MeasurementPointType
		{
			get { return measurementPointType; }
			set
			{
				if (measurementPointType != value)
				{
					measurementPointType = value;
				}
			}
		}

		/// <summary>
		/// This holds the measured variable's name, unit, required value and component. Its
		/// Variable string selects which stream quantity UpdateMeasurement reads.
		/// </summary>
		VariableValueAndUnit measurementVariable = new VariableValueAndUnit();
		[System.ComponentModel.Description("Information on measurement that is collected"),
		System.ComponentModel.Category("Measurement"),
		CycadElement()]
		public VariableValueAndUnit MeasurementVariable
		{
			get
			{
				// Reading the property has side effects: it recomputes the value from the page and
				// rebuilds pText. A property grid that reads it therefore refreshes the displayed
				// text.
				UpdateMeasurement();
				
				// With a second input connected, both values are refreshed before UpdateText2
				// forms the ratio. Otherwise only the single-value text is built.
				if (measurement2 == false)
					UpdateText();
				else
				{
					UpdateMeasurement();
					UpdateMeasurement2();
					UpdateText2();
				}
				return this.measurementVariable;
			}
			set
			{
				// Invalidate runs even when the same object is assigned again, so setting the
				// variable always requests a redraw.
				if (measurementVariable != value)
				{
					measurementVariable = value;
				}
				this.Invalidate();
			}
		}

		/// <summary>
		/// This is the current value as a string made by double.ToString in UpdateMeasurement, and
		/// UpdateText and UpdateText2 parse it back with double.Parse. An empty string is shown as
		/// "0.0".
		/// </summary>
		string measurementValue = string.Empty;
		[System.ComponentModel.Description("Value of the measurement variable"),
		System.ComponentModel.Category("Measurement"),
		CycadElement(),
		System.ComponentModel.ReadOnly(true)]
		public string MeasurementValue
		{
			get { return measurementValue; }
			set
			{
				if (measurementValue != value)
				{
					measurementValue = value;
				}
			}
		}

		/// <summary>
		/// The second-input fields below mirror the first-input ones. They are filled by
		/// OnConnectedToPlugPoint when the "Measurement2" input is connected.
		/// </summary>
		string measurement2Point = string.Empty;
		[System.ComponentModel.Description("Stream or unit where data is collected"),
		System.ComponentModel.Category("Measurement2"),
		CycadElement(),
		System.ComponentModel.ReadOnly(true)]
		public string Measurement2Point
		{
			get { return measurement2Point; }
			set
			{
				if (measurement2Point != value)
				{
					measurement2Point = value;
				}
			}
		}

		/// <summary>
		/// This is the second stream's tag, used after the "/" in ratio text and in the conversion
		/// stream line.
		/// </summary>
		string measurement2PointTag = string.Empty;

		string measurement2PointID = string.Empty;
		[System.ComponentModel.Description("Unique identifier for stream or unit where data is collected"),
		System.ComponentModel.Category("Measurement2"),
		CycadElement(),
		System.ComponentModel.ReadOnly(true)]
		public string Measurement2PointID
		{
			get { return measurement2PointID; }
			set
			{
				if (measurement2PointID != value)
				{
					measurement2PointID = value;
				}
			}
		}
 
		string measurement2PointType = string.Empty;
		[System.ComponentModel.Description("Type of stream or unit where data is collected"),
		System.ComponentModel.Category("Measurement2"),
		CycadElement(),
		System.ComponentModel.ReadOnly(true)]
		public string Measurement2PointType
		{
			get { return measurement2PointType; }
			set
			{
				if (measurement2PointType != value)
				{
					measurement2PointType = value;
				}
			}
		}

		/// <summary>
		/// Its Variable selects the second quantity. The value "Conversion" switches
		/// UpdateMeasurement2 and UpdateText2 to the conversion calculation.
		/// </summary>
		VariableValueAndUnit measurement2Variable = new VariableValueAndUnit();
		[System.ComponentModel.Description("Information on measurement that is collected"),
		System.ComponentModel.Category("Measurement2"),
		CycadElement()]
		public VariableValueAndUnit Measurement2Variable
		{
			get
			{
				// Like MeasurementVariable, reading this recomputes both values and rebuilds pText
				// before returning the variable.
				UpdateMeasurement2();
				UpdateMeasurement();
				if (measurement2 == false)
					UpdateText();
				else
				{
					UpdateMeasurement();
					UpdateMeasurement2();
					UpdateText2();
				}
				return this.measurement2Variable;
			}
			set
			{
				if (measurement2Variable != value)
				{
					measurement2Variable = value;
				}
				this.Invalidate();
			}
		}

		/// <summary>
		/// This is the second value as a string from UpdateMeasurement2. It is the divisor of the
		/// displayed ratio, and in conversion mode it holds the fraction that UpdateText2
		/// multiplies by 100.
		/// </summary>
		string measurement2Value = string.Empty;
		[System.ComponentModel.Description("Value of the measurement variable"),
		System.ComponentModel.Category("Measurement"),
		CycadElement(),
		System.ComponentModel.ReadOnly(true)]
		public string Measurement2Value
		{
			get { return measurement2Value; }
			set
			{
				if (measurement2Value != value)
				{
					measurement2Value = value;
				}
			}
		}

		/// <summary>
		/// Returns the type name.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public override string FriendlyTypeName
		{
			// This fixed name is what the designer shows as the element type.
			get { return "Watch"; }
		}

		/// <summary> 
		/// Gets the element's description 
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public override string Description
		{
			get { return "Watch"; }
		}
        #endregion

		/// <summary>
		/// These two inputs are created in OnAddToDiagram and named "Measurement" and
		/// "Measurement2". The connect handlers tell them apart by name.
		/// </summary>
		ConnectionPoint input1;
		ConnectionPoint input2;
		/// <summary>
		/// This is the text built by UpdateText or UpdateText2 and drawn by DrawText. It stays null
		/// until one of them runs, which is why DrawShape checks for null.
		/// </summary>
		ParagraphText pText;
		/// <summary>
		/// This is true while the second input is connected. It selects two-value text in the
		/// property getters, in DrawShape and in UpdateText2.
		/// </summary>
		bool measurement2;
		float tempFontSize = -1.0f;
		/// <summary>
		/// This is the height of the text last measured in DrawText. Resize compares it with the
		/// bounding rectangle.
		/// </summary>
		IxdaLio.CycadDOM.Measurement.MeasurementUnit textHeight = IxdaLio.CycadDOM.Measurement.MeasurementUnit.Empty;
		IxdaLio.CycadDOM.Measurement.MeasurementUnit textWidth  = IxdaLio.CycadDOM.Measurement.MeasurementUnit.Empty;
		/// <summary>
		/// The method keeps a stream-based ID in step when a stream is removed and the IDs above it
		/// shift down. Example: with ID "5", removing 3 gives "4"; removing 5 also gives "4",
		/// because equal IDs are decremented too. int.Parse needs a numeric ID, which the stream
		/// path supplies from ProcessStreamID.
		/// </summary>
		public void ProcessStreamRemoved(int removed)
		{
			if (measurementPointType == "ProcessStream")
			{
				if (int.Parse(measurementPointID) >= removed)
				{
					int x = int.Parse(measurementPointID);
					x--;
					measurementPointID = x.ToString();
				}
			}
		}
		/// <summary>
		/// This is the same renumbering as ProcessStreamRemoved, applied only when the watch reads
		/// from a process unit.
		/// </summary>
		public void ProcessUnitRemoved(int removed)
		{
			if (measurementPointType == "ProcessUnit")
			{
				if (int.Parse(measurementPointID) >= removed)
				{
					int x = int.Parse(measurementPointID);
					x--;
					measurementPointID = x.ToString();
				}
			}
		}
		public void UpdateWatch()
		{
			SimpleElementCollection connectedElements = new SimpleElementCollection();
			SimpleElementCollection connectedDataPoints = new SimpleElementCollection();
			connectedElements = base.GetConnectedElements(ConnectionFlow.Sender,true);
			connectedDataPoints = base.GetConnectedElements(ConnectionFlow.Receiver,true);
		}
		/// <summary>
		/// Appends this watch's measurement settings under node as a MeasurementParameterList.
		/// Returns false when the watch has no point ID, after warning the user, or when a unit's
		/// ID is not numeric; in the non-numeric case nothing is appended.
		/// </summary>
		public bool XmlWatch(XmlNode node, XmlDocument doc, ArrayList psList, ArrayList psListLinked)
        {
            bool retVal = true;
            int iNumberTag = -1;
            string sStringTag = "";

            // Both lists are created from the node's owner document so that they can be appended
            // under node. Only the measurement list is filled and appended below.
            XmlElement xMeasurementParameterList = node.OwnerDocument.CreateElement("MeasurementParameterList");
            XmlElement xDesignParameterList = node.OwnerDocument.CreateElement("DesignParameterList");
            CycadXml myCycadXML = new CycadXml();
			int parsedID;
			// A stream's ID is looked up in the given stream lists for its number and tag; a unit
			// uses its numeric ID as both, as the designers' writers do.
			if (int.TryParse(measurementPointID, out parsedID))
			{
				// For a stream ID like "7", the number comes from the first stream in either list
				// with ProcessStreamID 7. The tag comes only from psList. A miss gives -1 and "".
				iNumberTag = matchIDwithNumber(parsedID, psList, psListLinked);
				sStringTag = matchIDwithTag(parsedID, psList, psListLinked);
			}
			// An empty ID still falls through to append a parameter list with ID -1 and an empty
			// tag, while the method returns false.
			if (measurementPointID == "")
			{
				retVal = false;
				MessageBox.Show("The Watch is not properly connected", "Invalid Entry", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
            else if (this.measurementPointType != "ProcessStream")
            {
                int result = 0;
                if (int.TryParse(measurementPointID, out result))
                {
                    // For a unit, the number and the tag are both the raw ID. ID "12" gives
                    // MeasurementPointID 12 and MeasurementPointTag "12".
                    iNumberTag = result;
                }
                else
                {
                    retVal = false;
                    return retVal;
                }
                sStringTag = measurementPointID;
            }

            myCycadXML.AppendXmlParameterNode(xMeasurementParameterList, "MeasurementPointID", iNumberTag.ToString());
            myCycadXML.AppendXmlParameterNode(xMeasurementParameterList, "MeasurementPointTag", sStringTag);
			myCycadXML.AppendXmlParameterNode(xMeasurementParameterList, "MeasurementPointType", this.measurementPointType);
			myCycadXML.AppendXmlParameterNode(xMeasurementParameterList, "MeasurementVariable", this.measurementVariable.Variable);
			myCycadXML.AppendXmlParameterNode(xMeasurementParameterList, "MeasurementVariableUnit", this.measurementVariable.Unit);
			myCycadXML.AppendXmlParameterNode(xMeasurementParameterList, "MeasurementVariableValue", this.measurementVariable.Value);
			// Only these three variables carry a component, so only they get a
			// MeasurementComponent node.
			if (this.measurementVariable.Variable == "Composition" || this.measurementVariable.Variable == "Utilization" || this.measurementVariable.Variable == "Expression")
			{
				myCycadXML.AppendXmlParameterNode(xMeasurementParameterList, "MeasurementComponent", this.measurementVariable.Component);
			}

            node.AppendChild(xMeasurementParameterList);
            return retVal;
        }

        /// <summary>
        /// psList is searched first and the linked list second, and the first match returns at
        /// once. So if an ID appears in both lists, psList wins. The result is -1 when neither list
        /// holds the ID.
        /// </summary>
        private int matchIDwithNumber(int id, ArrayList psList, ArrayList psLinked)
        {
            bool good = false;
            foreach (ProcessStream ps in psList)
            {
                if (id == ps.ProcessStreamID)
                {
                    good = true;
                    return (ps.ProcessStreamNumber);

                }
            }
            if (!good)
            {
                foreach (ProcessStream ps in psLinked)
                {
                    if (id == ps.ProcessStreamID)
                    {
                        good = true;
                        return (ps.ProcessStreamNumber);
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Unlike matchIDwithNumber, only psList is searched. A stream found only in the linked
        /// list gets an empty tag.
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

		#region Protected methods
		/// <summary> 
		/// Draws the shape of the element. 
		/// </summary> 
		protected override void DrawShape(IxdaLio.CycadDOM.IRenderEngine engine)
		{
			//make sure text has been updated, in the case that the ProcessStreamID has been read from the scrapbook
			if (this.pText == null)
			{
				// Drawing may happen before any connect event, for example after the element is
				// pasted. The text is built here so that DrawText has a pText to read.
				if (measurement2 == false)
				{
					UpdateMeasurement();
					UpdateText();
				}
				else
				{
					UpdateMeasurement();
					UpdateMeasurement2();
					UpdateText2();
				}
			}
			//retrieve the size of the text in the element
			Size2D TextSize = Rendering.MeasureString(engine, this.pText.Text);
			// The text size is converted to millimetres so it can be compared with the bounding
			// rectangle's width on the same unit basis.
			TextSize.SetUnitType(MeasurementUnitType.Millimeter);
			//if the text is wider than the element, compute the ratio between the two widths
			float tempRatio = 1.0f;
			if (TextSize.Width > base.BoundingRectangle.Width)
			{
				tempRatio = (float)(base.BoundingRectangle.Width.Millimeter / TextSize.Width.Millimeter);
			}
			if (tempFontSize < 1)
			{
				tempFontSize = 0;
			}
			// The outline is drawn first and then the fill, both over the element's bounding
			// rectangle, using the current style.
			Rendering.DrawRectangle(engine, base.BoundingRectangle);
			Rendering.FillGeometryPrimitive(engine, base.BoundingRectangle);
		}

		/// <summary> 
		/// Draws the text of the element. 
		/// </summary> 
		protected override void DrawText(IRenderEngine engine)
		{
			//set fontsize equal to the stylesheet
			float fontSize = 10;
			//create a new style
			using (Style style = new Style())
			{
				//set the style's vertical position, changes whether text is above, below or at the pointer location
				style.TextProperties.VerticalAlignment = VerticalAlignment.Top;
				//set the style's horizontal position, changes whether text is left, right or at the pointer location
				style.TextProperties.HorizontalAlignment = System.Drawing.StringAlignment.Near;
				//set the fontsize to the stylesheet size
				fontSize = this.Style.TextProperties.Font.Size;
				//create a new font with our required size
				using (System.Drawing.Font textFont = new System.Drawing.Font(this.Style.TextProperties.Font.Name, fontSize, this.Style.TextProperties.Font.Style))
				{
					//set the new style's text font to the new font we created
					style.TextProperties.Font = textFont;
					//set the engine's style to our new empty style, sets it to default values
					engine.Graphics.SetStyle(style);
					//set string to our current string
					string drawString = "";
					if (this.measurementPointType.Equals("ProcessStream"))
						drawString = string.Format("{0}", this.pText.Text);
					else
						drawString = string.Format("{0}", this.pText.Text);
					//measure the string's width and height
					IxdaLio.CycadDOM.Geometry2D.Size2D textSize = Rendering.MeasureString(engine, drawString);
					//set our textHeight measurement to the drawn text's height
					textHeight = textSize.Height;
					//set our textWidth measurement to the drawn text's width
					textWidth = textSize.Width;
					//create a new rectangle
					Rectangle2D r = new Rectangle2D(this.Location.X - textSize.Width / 2, this.Location.Y - textSize.Height / 2, textSize.Width, textSize.Height);
					//create a new paragraph text object
					ParagraphText p = new ParagraphText(drawString, r);
					//if the draw string is not empty and not equal to only a space
					if (drawString != "" && drawString != " ")
					{
						//set our pText object to the same as the one we made
						this.pText = new ParagraphText(drawString, r);
						// The string is drawn into FrameRectangle, not the computed centred
						// rectangle, so its position follows the element frame and the Top/Near
						// alignment set above.
						Rendering.DrawString(engine, this.pText.Text, this.FrameRectangle);
					}
				}
			}
		}

		/// <summary> Resizes the element according to the text size. </summary>
		private void Resize()
		{
			// The element is scaled by the ratio of text size to current size on each axis. Text
			// 40 wide in a 20-wide box scales x by 2. Matching sizes skip the call.
			if (textWidth.Value != BoundingRectangle.Width.Value ||
				textHeight.Value != BoundingRectangle.Height.Value)
			{
				base.Scale(
					(float)(textWidth.Value / BoundingRectangle.Width.Value),
					(float)(textHeight.Value / BoundingRectangle.Height.Value));
			}
		}

		protected override Rectangle2D FrameRectangle
		{
			get { return base.FrameRectangle; }
		}

        /// <summary>
        /// With tag "S3", variable Flow, value "12.34567", unit "t/h", required "10" and decimals
        /// 2, this builds " Stream S3\n Flow: \t 12.35 t/h\n Reqd: \t 10 t/h". With a null
        /// variable, only the stream line remains.
        /// </summary>
        public void UpdateText()
        {
            string format = "{0:f" + decimals.ToString() + "}";
            string drawString = string.Empty;
            string measureString = " Stream " + measurementPointTag + "\n ";
            if (this.measurementVariable != null)
            {
				// For composition-type variables, the component (such as a formula with its state)
				// is shown instead of the generic variable name.
				if (measurementVariable.Variable == "Composition" || measurementVariable.Variable == "Element Composition" || measurementVariable.Variable == "Molar Flow Component" || measurementVariable.Variable == "Molar Flow Element")
					measureString += measurementVariable.Component;
				else
					measureString += measurementVariable.Variable;

                // An empty value prints "0.0" whatever the precision is, while parsed values use
                // the "f" format with decimals digits.
                if (this.measurementValue != null && this.measurementValue != "")
                    drawString = string.Format(format, double.Parse(this.measurementValue));
                else
                    drawString = "0.0";
                measureString += ": \t " + drawString + " " + this.measurementVariable.Unit + "\n ";
                measureString += "Reqd: \t";
                measureString += " " + this.measurementVariable.Value + " " + this.measurementVariable.Unit;
            }
            this.pText = new ParagraphText(measureString, new Rectangle2D());
        }

		public void UpdateText2()
		{
			// Calling this without a second input is the same as calling UpdateText, so callers
			// can use it in either mode.
			if (!measurement2)
			{
				UpdateText();
				return;
			}
			string format = "{0:f" + decimals.ToString() + "}";
			string drawString = string.Empty;
			string measureString = string.Empty;
			if (this.measurementVariable != null && this.measurement2Variable != null)
			{
				if (this.measurement2Variable.Variable != "Conversion")
				{
					measureString = "Stream " + measurementPointTag + " ";
					if (measurementVariable.Variable == "Composition" || measurementVariable.Variable == "Element Composition")
						measureString += measurementVariable.Component;
					else
						measureString += measurementVariable.Variable;

					// The second stream's label follows a "/" so that the line reads as first
					// quantity over second quantity.
					measureString += "/Stream " + measurement2PointTag + " ";

					if (measurement2Variable.Variable == "Composition" || measurement2Variable.Variable == "Element Composition")
						measureString += measurement2Variable.Component;
					else
						measureString += measurement2Variable.Variable;

					measureString += " = ";

					if (this.measurementValue != null && this.measurementValue != "")
						drawString = string.Format(format, double.Parse(this.measurementValue));
					else
						drawString = "0.0";

					// The line shows both values and units separated by "/". Example: values 6 and
					// 3 with decimals 1 give "6.0 kg/3.0 kg", and the ratio below adds "= 2.0".
					measureString += "\t " + drawString + " " + this.measurementVariable.Unit + "/";

					if (this.measurement2Value != null && this.measurement2Value != "")
						drawString = string.Format(format, double.Parse(this.measurement2Value));
					else
						drawString = "0.0";

					measureString += drawString + " " + this.measurement2Variable.Unit;

					// The ratio is computed only when the second value parses to a non-zero
					// number. Otherwise "0.0" is shown. An empty first value is written back as
					// "0.0" before dividing.
					if (measurement2Value != null && measurement2Value != "" && double.Parse(measurement2Value) != 0)
					{
						if (measurementValue == null || measurementValue == "")
							this.measurementValue = "0.0";
						drawString = string.Format(format, (double.Parse(this.measurementValue) / double.Parse(this.measurement2Value)));
					}
					else
						drawString = "0.0";
					measureString += " = " + drawString + "\n";

					// The required line repeats the layout using each variable's required Value
					// and unit, followed by their ratio.
					measureString += "Required Value \t = ";

					measureString += " " + this.measurementVariable.Value + " " + this.measurementVariable.Unit + "/";

					measureString += this.measurement2Variable.Value + " " + this.measurement2Variable.Unit;

					// The required ratio is guarded against a zero divisor in the same way. An empty
					// first required value counts as 0, as an empty measured value does.
					if (this.measurement2Variable.Value != null && this.measurement2Variable.Value != "" && double.Parse(this.measurement2Variable.Value) != 0)
					{
						double val = 0.0;
						if (this.measurementVariable.Value != null && this.measurementVariable.Value != "")
							val = double.Parse(this.measurementVariable.Value) / double.Parse(this.measurement2Variable.Value);
						drawString = string.Format(format, val);
					}
					else
						drawString = "0.0";
					measureString += " = " + drawString + "\n";

				}
				else
				{
					// In conversion mode, measurement2Value holds a fraction. 0.25 with decimals 2
					// shows "Measured: 25.00 %". An empty value leaves the measured number blank,
					// and the required value is printed as stored.
					measureString = "Conversion " + this.measurement2Variable.Component + "\r\nStreams " + measurementPointTag + " / " + measurement2PointTag;
					if (this.measurement2Value != null && this.measurement2Value != "")
						drawString = string.Format(format, double.Parse(this.measurement2Value) * 100);
					measureString += "\r\nMeasured: " + drawString + " %\r\nRequired: " + measurement2Variable.Value + " %";
				}
			}
			// The rectangle is empty because only the text is used later. DrawText measures it and
			// places it itself.
			this.pText = new ParagraphText(measureString, new Rectangle2D());
		}

		public void UpdateMeasurement()
		{
			// Without a page there are no streams to read, so the last stored value is kept.
			if (this.Page == null)
				return;

			double composition = 0.0;
			// Only process streams are searched, by their ID string. If no stream matches,
			// measurementValue keeps its previous content. Several matching ifs cannot fire
			// together because each compares Variable with a different literal.
			foreach (Element e in this.Page.Elements)
			{
				if (e is ProcessStream)
				{
					if (((ProcessStream)e).ProcessStreamID.ToString() == measurementPointID)
					{
						ProcessStream tempPS = (ProcessStream)e;
						if (measurementVariable.Variable == "Flow")
						{
							measurementValue = tempPS.MBStream.StreamTotalMass.ToString();
						}
						if (measurementVariable.Variable == "Flow Solid")
						{
							measurementValue = tempPS.MBStream.StreamTotalMassSolid.ToString();
						}
						if (measurementVariable.Variable == "Flow Liquid")
						{
							measurementValue = tempPS.MBStream.StreamTotalMassLiquid.ToString();
						}
						if (measurementVariable.Variable == "Flow Gas")
						{
							measurementValue = tempPS.MBStream.StreamTotalMassGas.ToString();
						}
						if (measurementVariable.Variable == "Volume Flow")
						{
							measurementValue = tempPS.MBStream.VolmetricFlow.ToString();
						}
						if (measurementVariable.Variable == "Volume Flow Solid")
						{
							measurementValue = tempPS.MBStream.VolmetricFlowSolid.ToString();
						}
						if (measurementVariable.Variable == "Volume Flow Liquid")
						{
							measurementValue = tempPS.MBStream.VolmetricFlowLiquid.ToString();
						}
						if (measurementVariable.Variable == "Volume Flow Gas")
						{
							measurementValue = tempPS.MBStream.VolmetricFlowGas.ToString();
						}
						if (measurementVariable.Variable == "Volume Flow Gas Normal")
						{
							measurementValue = tempPS.MBStream.VolmetricFlowGasNormal.ToString();
						}
						if (measurementVariable.Variable == "Density")
						{
							measurementValue = tempPS.MBStream.Density.ToString();
						}
						if (measurementVariable.Variable == "Density Solid")
						{
							measurementValue = tempPS.MBStream.DensitySolid.ToString();
						}
						if (measurementVariable.Variable == "Density Liquid")
						{
							measurementValue = tempPS.MBStream.DensityLiquid.ToString();
						}
						if (measurementVariable.Variable == "Density Gas")
						{
							measurementValue = tempPS.MBStream.DensityGas.ToString();
						}
						if (measurementVariable.Variable == "Temperature")
						{
							measurementValue = tempPS.MBStream.Temperature.ToString();
						}
						if (measurementVariable.Variable == "Pressure")
						{
							measurementValue = tempPS.MBStream.Pressure.ToString();
						}
						if (measurementVariable.Variable == "Moisture")
						{
							measurementValue = tempPS.MBStream.Moisture.ToString();
						}
						if (measurementVariable.Variable == "Humidity")
						{
							measurementValue = tempPS.MBStream.Humidity.ToString();
						}
						if (measurementVariable.Variable == "pH")
						{
							measurementValue = tempPS.MBStream.pH.ToString();
						}
						if (measurementVariable.Variable == "Redox")
						{
							measurementValue = tempPS.MBStream.Redox.ToString();
						}
						// The solids share is given as a percentage of the total mass. 20 solid
						// out of 80 total gives 25.
						if (measurementVariable.Variable == "Solids")
						{
							composition = tempPS.MBStream.StreamTotalMassSolid / tempPS.MBStream.StreamTotalMass * 100;
							measurementValue = composition.ToString();
						}
						if (measurementVariable.Variable == "Composition")
						{
							// A flow matches when formula name plus state equals the component,
							// for example "H2O" + "(l)". Solids, gases and liquids are given as a
							// percentage of their phase mass. "(aq)" is flow over liquid volume
							// flow times 1000. A later matching flow overwrites an earlier one.
							for (int i = 0; i < tempPS.MBStream.FlowList.Count; i++)
							{
								DorvoTec.Flow f = (DorvoTec.Flow)tempPS.MBStream.FlowList[i];
								if (f.ChemicalFormulaName + f.State == measurementVariable.Component)
								{
									if (f.State == "(s)")
									{
										composition = f.Flowrate / tempPS.MBStream.StreamTotalMassSolid * 100;
									}
									if (f.State == "(g)")
									{
										composition = f.Flowrate / tempPS.MBStream.StreamTotalMassGas * 100;
									}
									if (f.State == "(l)")
									{
										composition = f.Flowrate / tempPS.MBStream.StreamTotalMassLiquid * 100;
									}
									if (f.State == "(aq)")
									{
										composition = f.Flowrate / tempPS.MBStream.VolmetricFlowLiquid * 1000;
									}
									measurementValue = composition.ToString();
								}
							}
						}
						if (measurementVariable.Variable == "Element Composition")
						{
							// The index runs over the solid list and reads the liquid and gas
							// lists at the same index, so the three lists are expected to be the
							// same length. The phase checked last at an index wins when more than
							// one matches.
							for (int i = 0; i < tempPS.MBStream.ElementSolidList.Count; i++)
							{
								DorvoTec.Composition elem = (DorvoTec.Composition)tempPS.MBStream.ElementSolidList[i];
								if (elem.ChemicalFormulaName + elem.State == measurementVariable.Component)
								{
									composition = ((DorvoTec.Composition)tempPS.MBStream.ElementSolidList[i]).CompositionMass / tempPS.MBStream.StreamTotalMassSolid * 100;
									measurementValue = composition.ToString();
								}
								DorvoTec.Composition elem1 = (DorvoTec.Composition)tempPS.MBStream.ElementLiquidList[i];
								// A liquid entry is matched as "(aq)"; the stream's own entry
								// keeps its state.
								string state1 = elem1.State;
								if (state1 == "(l)")
								{
									state1 = "(aq)";
								}
								if (elem1.ChemicalFormulaName + state1 == measurementVariable.Component)
								{
									// A liquid element is reported per liquid volume flow times
									// 1000, not as a mass percentage, which matches the "(aq)"
									// flow case above.
									composition = ((DorvoTec.Composition)tempPS.MBStream.ElementLiquidList[i]).CompositionMass / tempPS.MBStream.VolmetricFlowLiquid * 1000;
									measurementValue = composition.ToString();
								}
								DorvoTec.Composition elem2 = (DorvoTec.Composition)tempPS.MBStream.ElementGasList[i];
								if (elem2.ChemicalFormulaName + elem2.State == measurementVariable.Component)
								{
									composition = ((DorvoTec.Composition)tempPS.MBStream.ElementGasList[i]).CompositionMass / tempPS.MBStream.StreamTotalMassGas * 100;
									measurementValue = composition.ToString();
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// This is the same lookup as UpdateMeasurement for the second input, keyed by
		/// measurement2PointID and writing measurement2Value. It adds a "Conversion" case.
		/// </summary>
		public void UpdateMeasurement2()
		{
			if (this.Page == null)
				return;

			double composition = 0.0;
			foreach (Element e in this.Page.Elements)
			{
				if (e is ProcessStream)
				{
					if (((ProcessStream)e).ProcessStreamID.ToString() == measurement2PointID)
					{
						ProcessStream tempPS = (ProcessStream)e;
						if (measurement2Variable.Variable == "Flow")
						{
							measurement2Value = tempPS.MBStream.StreamTotalMass.ToString();
						}
						if (measurement2Variable.Variable == "Flow Solid")
						{
							measurement2Value = tempPS.MBStream.StreamTotalMassSolid.ToString();
						}
						if (measurement2Variable.Variable == "Flow Liquid")
						{
							measurement2Value = tempPS.MBStream.StreamTotalMassLiquid.ToString();
						}
						if (measurement2Variable.Variable == "Flow Gas")
						{
							measurement2Value = tempPS.MBStream.StreamTotalMassGas.ToString();
						}
						if (measurement2Variable.Variable == "Volume Flow")
						{
							measurement2Value = tempPS.MBStream.VolmetricFlow.ToString();
						}
						if (measurement2Variable.Variable == "Volume Flow Solid")
						{
							measurement2Value = tempPS.MBStream.VolmetricFlowSolid.ToString();
						}
						if (measurement2Variable.Variable == "Volume Flow Liquid")
						{
							measurement2Value = tempPS.MBStream.VolmetricFlowLiquid.ToString();
						}
						if (measurement2Variable.Variable == "Volume Flow Gas")
						{
							measurement2Value = tempPS.MBStream.VolmetricFlowGas.ToString();
						}
						if (measurement2Variable.Variable == "Volume Flow Gas Normal")
						{
							measurement2Value = tempPS.MBStream.VolmetricFlowGasNormal.ToString();
						}
						if (measurement2Variable.Variable == "Density")
						{
							measurement2Value = tempPS.MBStream.Density.ToString();
						}
						if (measurement2Variable.Variable == "Density Solid")
						{
							measurement2Value = tempPS.MBStream.DensitySolid.ToString();
						}
						if (measurement2Variable.Variable == "Density Liquid")
						{
							measurement2Value = tempPS.MBStream.DensityLiquid.ToString();
						}
						if (measurement2Variable.Variable == "Density Gas")
						{
							measurement2Value = tempPS.MBStream.DensityGas.ToString();
						}
						if (measurement2Variable.Variable == "Temperature")
						{
							measurement2Value = tempPS.MBStream.Temperature.ToString();
						}
						if (measurement2Variable.Variable == "Pressure")
						{
							measurement2Value = tempPS.MBStream.Pressure.ToString();
						}
						if (measurement2Variable.Variable == "Moisture")
						{
							measurement2Value = tempPS.MBStream.Moisture.ToString();
						}
						if (measurement2Variable.Variable == "Humidity")
						{
							measurement2Value = tempPS.MBStream.Humidity.ToString();
						}
						if (measurement2Variable.Variable == "pH")
						{
							measurement2Value = tempPS.MBStream.pH.ToString();
						}
						if (measurement2Variable.Variable == "Redox")
						{
							measurement2Value = tempPS.MBStream.Redox.ToString();
						}
						if (measurement2Variable.Variable == "Solids")
						{
							composition = tempPS.MBStream.StreamTotalMassSolid / tempPS.MBStream.StreamTotalMass * 100;
							measurement2Value = composition.ToString();
						}
						if (measurement2Variable.Variable == "Composition")
						{
							for (int i = 0; i < tempPS.MBStream.FlowList.Count; i++)
							{
								DorvoTec.Flow f = (DorvoTec.Flow)tempPS.MBStream.FlowList[i];
								if (f.ChemicalFormulaName + f.State == measurement2Variable.Component)
								{
									if (f.State == "(s)")
									{
										composition = f.Flowrate / tempPS.MBStream.StreamTotalMassSolid * 100;
									}
									if (f.State == "(g)")
									{
										composition = f.Flowrate / tempPS.MBStream.StreamTotalMassGas * 100;
									}
									if (f.State == "(l)")
									{
										composition = f.Flowrate / tempPS.MBStream.StreamTotalMassLiquid * 100;
									}
									if (f.State == "(aq)")
									{
										composition = f.Flowrate / tempPS.MBStream.VolmetricFlowLiquid * 1000;
									}
									measurement2Value = composition.ToString();
								}
							}
						}
						if (measurement2Variable.Variable == "Element Composition")
						{
							for (int i = 0; i < tempPS.MBStream.ElementSolidList.Count; i++)
							{
								DorvoTec.Composition elem = (DorvoTec.Composition)tempPS.MBStream.ElementSolidList[i];
								if (elem.ChemicalFormulaName + elem.State == measurement2Variable.Component)
								{
									composition = ((DorvoTec.Composition)tempPS.MBStream.ElementSolidList[i]).CompositionMass / tempPS.MBStream.StreamTotalMassSolid * 100;
									measurement2Value = composition.ToString();
								}
								DorvoTec.Composition elem1 = (DorvoTec.Composition)tempPS.MBStream.ElementLiquidList[i];
								// A liquid entry is matched as "(l)", the opposite of the match in
								// UpdateMeasurement; the stream's own entry keeps its state.
								string state1 = elem1.State;
								if (state1 == "(aq)")
								{
									state1 = "(l)";
								}
								if (elem1.ChemicalFormulaName + state1 == measurement2Variable.Component)
								{
									composition = ((DorvoTec.Composition)tempPS.MBStream.ElementLiquidList[i]).CompositionMass / tempPS.MBStream.VolmetricFlowLiquid * 1000;
									measurement2Value = composition.ToString();
								}
								DorvoTec.Composition elem2 = (DorvoTec.Composition)tempPS.MBStream.ElementGasList[i];
								if (elem2.ChemicalFormulaName + elem2.State == measurement2Variable.Component)
								{
									composition = ((DorvoTec.Composition)tempPS.MBStream.ElementGasList[i]).CompositionMass / tempPS.MBStream.StreamTotalMassGas * 100;
									measurement2Value = composition.ToString();
								}
							}
						}
						// Conversion uses this second stream as the source and the first input's
						// stream as the destination. ConversionMeasurement returns a fraction, not
						// a percentage.
						if (measurement2Variable.Variable == "Conversion")
						{
							composition = ConversionMeasurement(tempPS);
							measurement2Value = composition.ToString();
						}
					}
				}
			}
		}

		/// <summary>
		/// The method finds the component's mass in the source stream (ps) and in the first input's
		/// stream, and returns (from − to) / from. A source of 50 and a destination of 20 give 0.6,
		/// which UpdateText2 shows as 60 %. Any other variable returns 0.
		/// </summary>
		private double ConversionMeasurement(DorvoTec.ProcessStream ps)
		{
			double R = 0.0;
			if (this.measurement2Variable.Variable == "Conversion")
			{
				double tempFromPS = 0;
				double tempToPS = 0;
				for (int i = 0; i < ps.MBStream.ElementSolidList.Count; i++)
				{
					DorvoTec.Composition elem = (DorvoTec.Composition)ps.MBStream.ElementSolidList[i];
					if (elem.ChemicalFormulaName + elem.State == measurement2Variable.Component)
					{
						tempFromPS = ((DorvoTec.Composition)ps.MBStream.ElementSolidList[i]).CompositionMass;
					}
					DorvoTec.Composition elem1 = (DorvoTec.Composition)ps.MBStream.ElementLiquidList[i];
					string state1 = elem1.State;
					// As in UpdateMeasurement2, an "(aq)" liquid element is matched against a
					// component written with "(l)".
					if (state1 == "(aq)")
					{
						state1 = "(l)";
					}
					if (elem1.ChemicalFormulaName + state1 == measurement2Variable.Component)
					{
						tempFromPS = ((DorvoTec.Composition)ps.MBStream.ElementLiquidList[i]).CompositionMass;
					}
					DorvoTec.Composition elem2 = (DorvoTec.Composition)ps.MBStream.ElementGasList[i];
					if (elem2.ChemicalFormulaName + elem2.State == measurement2Variable.Component)
					{
						tempFromPS = ((DorvoTec.Composition)ps.MBStream.ElementGasList[i]).CompositionMass;
					}
				}
				// The destination is the stream whose ID equals the first input's point ID. If
				// none matches, tempToPS stays 0 and the result is 1 for any non-zero source mass.
				foreach (Element e in this.Page.Elements)
				{
					if (e is ProcessStream)
					{
						if (((ProcessStream)e).ProcessStreamID.ToString() == measurementPointID)
						{
							ProcessStream tempPS = (ProcessStream)e;
							for (int i = 0; i < tempPS.MBStream.ElementSolidList.Count; i++)
							{
								DorvoTec.Composition elem = (DorvoTec.Composition)tempPS.MBStream.ElementSolidList[i];
								if (elem.ChemicalFormulaName + elem.State == measurement2Variable.Component)
								{
									tempToPS = ((DorvoTec.Composition)tempPS.MBStream.ElementSolidList[i]).CompositionMass;
								}
								DorvoTec.Composition elem1 = (DorvoTec.Composition)tempPS.MBStream.ElementLiquidList[i];
								string state1 = elem1.State;
								if (state1 == "(aq)")
								{
									state1 = "(l)";
								}
								if (elem1.ChemicalFormulaName + state1 == measurement2Variable.Component)
								{
									tempToPS = ((DorvoTec.Composition)tempPS.MBStream.ElementLiquidList[i]).CompositionMass;
								}
								DorvoTec.Composition elem2 = (DorvoTec.Composition)tempPS.MBStream.ElementGasList[i];
								if (elem2.ChemicalFormulaName + elem2.State == measurement2Variable.Component)
								{
									tempToPS = ((DorvoTec.Composition)tempPS.MBStream.ElementGasList[i]).CompositionMass;
								}
							}
						}
					}
				}
				//calculate conversion/reaction
				R = (tempFromPS - tempToPS) / tempFromPS;
			}
			return R;

		}
		#endregion

		#region Protected event methods
		/// <summary> recalculates all</summary>
		protected override void OnConnected(ConnectivityEventArgs e)
		{
			// The base handler runs first so that the connection is in place before the connected
			// elements are queried.
			base.OnConnected(e);
			DataPoint conDP = null;
			SimpleElementCollection connectedElements = new SimpleElementCollection();
			SimpleElementCollection connectedDataPoints = new SimpleElementCollection();
			// Senders are the elements feeding this watch and are scanned for data points. The
			// receiver collection is gathered but not used below.
			connectedElements = base.GetConnectedElements(ConnectionFlow.Sender,true);
			connectedDataPoints = base.GetConnectedElements(ConnectionFlow.Receiver,true);
			bool match = false;
			for (int con = 0; con < connectedElements.Count; con++)
			{
				// Only elements that expose data points can supply a measurement. Others are
				// skipped.
				if (!(connectedElements[con] is IDataPointContainer))
					continue;
				ConnectionPointCollection dpList = ((IDataPointContainer)connectedElements[con]).Datapoints;
				int count = 0;
				match = false;
				foreach (DataPoint o in dpList)
				{
					// A data point matches when its name equals the name of a point that a plug
					// point of the affected connector is connected to. The first such data point
					// ends both loops.
					foreach (PlugPoint p in ((ElementPoint)e.AffectedPlugPoint).Owner.PlugPoints)
					{
						ConnectionPoint x = p.ConnectedTo;
						if (o.Name == x.Name)
						{
							match = true;
							conDP = o;
							break;
						}
					}
					if (match)
						break;
					count++;
				}
				// Only a matched point named "Data Point" supplies settings. A later matching
				// container overwrites what an earlier one set.
				if (match && conDP != null && conDP.Name == "Data Point")
				{
					VariableValueAndUnit tempV = conDP.Measurement;
					// An empty or placeholder component ("Enter component") does not replace the
					// component already chosen.
					if (tempV.Component != "" && tempV.Component != "Enter component")
						this.measurementVariable.Component = tempV.Component;
					this.measurementVariable.Variable = tempV.Variable;
					this.measurementVariable.Unit = tempV.Unit;
					measurementPointType = "ProcessUnit";
					measurementPoint = connectedElements[con].Description;
					// A unit source records its ProcessUnitID. XmlWatch later uses this ID as both
					// number and tag, and ProcessUnitRemoved renumbers it.
					measurementPointID = ((IProcessUnit)connectedElements[con]).ProcessUnitID.ToString();
				}
			}
		}

		public override bool CanGlue(ElementPoint plugPoint, ElementPoint connectionPoint)
		{
			// A stream's own plug points are refused by description or by type, so streams reach
			// this watch only through a connector, which OnConnectedToPlugPoint follows back to
			// the stream.
			if (plugPoint.Owner.Description == "ProcessStream")
				return false;
            if (plugPoint.Owner is ProcessStream)
                return false;
			return base.CanGlue(plugPoint, connectionPoint);
		}

		/// <summary>
		/// Allows text input.
		/// </summary>
		/// <returns></returns>
		public override bool CanEditText()
		{
			// The text is generated from the measurements, so direct text editing is turned off.
			return false;
		}

		/// <summary>
		/// Element added event method. 
		/// </summary>
		/// <param name="document"></param>
		protected override void OnAddToDiagram(IxdaLio.CycadDOM.Document document)
		{
			base.OnAddToDiagram(document);

			// The outline is set to 0.75 pt black with a light gray shadow each time the element
			// is added to a diagram.
			MeasurementUnit w = new MeasurementUnit(0.75, MeasurementUnitType.Point);
            Style.OutlineProperties.Weight = new IxdaLio.CycadDOM.LineWeight(w);
            Style.OutlineProperties.Color = System.Drawing.Color.Black;
            Style.FillProperties.ShadowColor = System.Drawing.Color.LightGray;

			input1 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.Top);
			input2 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.Right);
			input1.Name = "Measurement";
			input2.Name = "Measurement2";
			// The inputs are added only when the element has no connection points yet, so an
			// element that already carries points does not get duplicates.
			if (this.ConnectionPoints.Count == 0)
			{
				base.ConnectionPoints.Add(input1);
				base.ConnectionPoints.Add(input2);
			}
			// Each component becomes one Separation row with "0.0" as its starting value. The rows
			// are appended, so an element added again gets further rows.
			for (int i = 0; i < componentsList.Count; i++)
			{
				selectedList.Add(new Separation(((ProcessComponent)componentsList[i]).ChemicalFormulaName,((ProcessComponent)componentsList[i]).State,((ProcessComponent)componentsList[i]).Component,"0.0",""));
			}
		}
		public ArrayList UpdateComponentsList()
		{
			// The returned reference is the same list that ComponentsList holds, so changes made
			// through it affect this element.
			return componentsList;
		}

		protected override void OnPropertyChanging(BaseObject source, System.ComponentModel.PropertyChangedEventArgs e)
		{
			base.OnPropertyChanging(source, e);
		}
		protected override void OnConnectedToPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
		{

			// The base handler runs first. The named checks below then decide which input was
			// connected.
			base.OnConnectedToPlugPoint(connectionPoint, plugPoint);
			// The value and text are refreshed after the fields below are set, so this refresh
			// uses the stream of this connection.
			if (plugPoint != null && connectionPoint.Type == ConnectionPointType.Input && connectionPoint.Name == "Measurement")
			{
				// For a connector, the stream sits at the connector's start. The plug point
				// located at StartPoint is found, and the point it is connected to tells which
				// element feeds the watch.
				if (plugPoint.Owner is RoutingConnector)
				{
					PlugPointCollection connectingPoints = plugPoint.Owner.PlugPoints;
					PlugPoint p = null;
					bool found = false;
					for (int i = 0; i < connectingPoints.Count; i++)
					{
						p = connectingPoints[i];
						if (p.Location == plugPoint.Owner.StartPoint)
						{
							found = true;
							break;
						}
					}
					if (found && p != null)
					{
						ConnectionPoint cp = p.ConnectedTo;
						// Only a ProcessStream source updates the fields. Other sources leave the
						// previous settings, and the value and text are still refreshed below.
						if (cp != null && cp.Owner.Description == "ProcessStream")
						{
							VariableValueAndUnit tempV = ((ProcessStream)cp.Owner).Datapoint.Measurement;
							if (tempV.Component != "" && tempV.Component != "Enter component")
								this.measurementVariable.Component = tempV.Component;
							this.measurementVariable.Variable = tempV.Variable;
							this.measurementVariable.Unit = tempV.Unit;
							measurementPointType = "ProcessStream";
							measurementPoint = ((ProcessStream)cp.Owner).Description;
							// The stream ID is stored as a string. UpdateMeasurement matches it
							// against ProcessStreamID.ToString(), and XmlWatch looks it up in the
							// stream lists.
							measurementPointID = ((ProcessStream)cp.Owner).ProcessStreamID.ToString();
							measurementPointTag = ((ProcessStream)cp.Owner).ProcessStreamTag;
						}
					}
				}
				UpdateMeasurement();
				UpdateText();
			}
			// Connecting the second input turns on ratio or conversion display. measurement2 and
			// the second stream's fields are set before UpdateText2 runs, so it draws the ratio text.
			if (plugPoint != null && connectionPoint.Type == ConnectionPointType.Input && connectionPoint.Name == "Measurement2")
			{
				measurement2 = true;
				// The second stream is found through the connector's start point in the same way
				// as for the first input.
				if (plugPoint.Owner is RoutingConnector)
				{
					PlugPointCollection connectingPoints = plugPoint.Owner.PlugPoints;
					PlugPoint p = null;
					bool found = false;
					for (int i = 0; i < connectingPoints.Count; i++)
					{
						p = connectingPoints[i];
						if (p.Location == plugPoint.Owner.StartPoint)
						{
							found = true;
							break;
						}
					}
					if (found && p != null)
					{
						ConnectionPoint cp = p.ConnectedTo;
						if (cp != null && cp.Owner.Description == "ProcessStream")
						{
							VariableValueAndUnit tempV = ((ProcessStream)cp.Owner).Datapoint.Measurement;
							// The placeholder component is ignored here as well, so the second
							// variable keeps its earlier component.
							if (tempV.Component != "" && tempV.Component != "Enter component")
								this.measurement2Variable.Component = tempV.Component;
							this.measurement2Variable.Variable = tempV.Variable;
							this.measurement2Variable.Unit = tempV.Unit;
							measurement2PointType = "ProcessStream";
							measurement2Point = ((ProcessStream)cp.Owner).Description;
							measurement2PointID = ((ProcessStream)cp.Owner).ProcessStreamID.ToString();
							measurement2PointTag = ((ProcessStream)cp.Owner).ProcessStreamTag;
						}
					}
				}
				UpdateMeasurement2();
				UpdateText2();
			}
			// A redraw is requested after any connection, including ones on other points, so
			// DrawText picks up the rebuilt pText.
			this.Invalidate();
		}
		protected override void OnDisconnectedFromPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
		{

			base.OnDisconnectedFromPlugPoint(connectionPoint, plugPoint);
			// Only the flag is cleared. The second stream's fields stay set, and UpdateText2 falls
			// back to single-value text on its next run because measurement2 is false.
			if (plugPoint != null && connectionPoint.Type == ConnectionPointType.Input && connectionPoint.Name == "Measurement2")
				measurement2 = false;
		}

		protected override void OnSizePositionChanging(EventArgs e)
		{
			base.OnSizePositionChanging(e);
		}
		#endregion

		#region Protected slots

		/// <summary> CloneInternals </summary>
		protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		{
			// Only the base copy logic runs, so no field of this class is handled here.
			base.CloneInternals(shallowCopy, resetNontransferableData);
		}

		#endregion

	}
}
