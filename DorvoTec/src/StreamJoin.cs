using System;
using System.Collections;
using System.Xml;
using System.ComponentModel;
using System.Diagnostics;
using System.Collections.Generic;
using IxdaLio.Serialization;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Design;
using System.Drawing;
using System.IO;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace DorvoTec
{
	[CustomElementType("Stream Join", "Alex", "Steady State", "Dynamic")]
  [Description("StreamJoin"), CycadElement("Stream Join"), TypeConverter(typeof(CycadElementTypeConverter))]
  public class StreamJoin : Custom2DElement, IProcessUnit, IProcessUnitDynamic, IStreamJoin, IXmlProcessUnitResults
  {
    /// <summary>
    /// Process Unit Design Point
    /// </summary>
    private DesignPoint designpt = null;

		private bool active = true;

		private MassBalanceStream mbStreamIn = new MassBalanceStream();
		private MassBalanceStream mbStreamOut = new MassBalanceStream();
		/// <summary>
		/// Reached only through the Performance property; it is neither serialized nor cloned.
		/// </summary>
		private string performance = "";
		/// <summary>
		/// Feeds both the XML parameter list in XmlProcessUnit and the report rows in
		/// ProcessDesignCriteria.
		/// </summary>
		private ReactionExtList reactionExtList = new ReactionExtList();
		/// <summary>
		/// Fixed text returned by the Reactions property, which opens the reaction editor in the
		/// property grid; nothing in this class changes it.
		/// </summary>
		private string reactions = "Reactions";

		/// <summary>
		/// Both operating conditions are deep-cloned in CloneInternals, so a copied element never
		/// shares these objects with the original.
		/// </summary>
		private TemperatureAndUnit temperature = new TemperatureAndUnit();
    private PressureAndUnit pressure = new PressureAndUnit();

    /// <summary>
    /// The three ports sit on the top, right and left edges and are added to ConnectionPoints in
    /// this order by OnAddToDiagram.
    /// </summary>
    private ConnectionPoint input1 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.Top, "Inlet1");
    private ConnectionPoint input2 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.Right, "Inlet2");
    private ConnectionPoint output1 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.Left, "Outlet");
    
    /// <summary>
    /// Stays -1 until ProcessUnitID is assigned; it is the first field written after the version
    /// stamp.
    /// </summary>
    int processUnitID = -1;
		string equipmentTag = "";
		string equipmentDescription = "";
		string equipmentType = "";

    ArrayList componentsList = new ArrayList();    

    /// <summary>
    /// Gives every new instance a 0.5 mm outline weight; the deserializing constructor does not set
    /// it here.
    /// </summary>
    public StreamJoin()
    {
      MeasurementUnit mu = new MeasurementUnit(0.5, MeasurementUnitType.Millimeters);
      this.Style.OutlineProperties.Weight = new LineWeight(mu);
    }
    #region serialization
    /// <summary>
    /// Constructor.
    /// </summary>
    [Description("Constructor.")]
    protected StreamJoin(StructuredDeserializationArchive archive)
      : base(archive)
    {
    }
    /// <summary>
    /// Serializes the object info part for the element.
    /// </summary>
    [Description("Serializes the object info part for the element.")]
    protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
    {
      // The write order below must match the read order in DeserializeObjectInfo exactly, with the
      // base data first.
      base.SerializeObjectInfo(archive);
      // Every field after this stamp is written unconditionally; the reader compares the stored
      // stamp against each version gate to decide what is present.
      archive.WriteVersion(2, 0, 0, 4);
      archive.Write(processUnitID);
			archive.Write(equipmentTag);
			archive.Write(equipmentDescription);

			archive.Write(equipmentType);
			archive.Write(active);
			archive.WriteObject(reactionExtList);
			
			archive.WriteObject(mbStreamIn);
			archive.WriteObject(mbStreamOut);

			archive.WriteObject(temperature);
      archive.WriteObject(pressure);
    }
    /// <summary>
    /// Deserializes the object info part for the element.
    /// </summary>
    [Description("Deserializes the object info part for the element.")]
    protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
    {
      base.DeserializeObjectInfo(archive);
      int elementVersion = archive.ReadVersion(2, 0, 0, 4);
      processUnitID = archive.ReadInt32();
			equipmentTag = archive.ReadString();
			equipmentDescription = archive.ReadString();
      if (elementVersion > DottedVersion.BuildVersion(1, 0, 0, 0))
      {
				equipmentType = archive.ReadString();
      }
      if (elementVersion > DottedVersion.BuildVersion(1, 0, 0, 1))
      {
				active = archive.ReadBoolean();
			}
			if (elementVersion > DottedVersion.BuildVersion(2, 0, 0, 1))
			{
				reactionExtList = archive.ReadObject() as ReactionExtList;
			}
			if (elementVersion > DottedVersion.BuildVersion(2, 0, 0, 2))
			{
				mbStreamIn = archive.ReadObject() as MassBalanceStream;
				mbStreamOut = archive.ReadObject() as MassBalanceStream;
			}
      if (elementVersion > DottedVersion.BuildVersion(2, 0, 0, 3))
      {
        temperature = archive.ReadObject() as TemperatureAndUnit;
        pressure = archive.ReadObject() as PressureAndUnit;
      }
    }
    #endregion

    #region BaseObject

    /// <summary>
    /// Whether or not the object is to be drawn.
    /// </summary>
    [Category("Appearance")]
    [Description("Visibility")]
    [Hookable(true), Recordable(true), InvalidateOnChanged(true)]
    [MergableProperty(false), CycadElement]
    public new bool Visible
    {
      get
      {
        return base.Visible;
      }
      set
      {
        // Like the other Appearance setters, this one does nothing when the value is unchanged;
        // otherwise it raises the changing event, stores the value, redraws and then raises the
        // changed event.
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
    /// Get or set the object's style.  This determines how it is drawn and may
    /// also have an effect on how objects behave (e.g. connection points).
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
        if (Style != value)
        {
          RaisePropertyChangingEvent("Style", true);
          base.Style = value;
          Invalidate();
          RaisePropertyChangedEvent("Style", true);
        }
      }
    }

    /// <summary>
    /// A collection of layers.  Use this collection to add or remove layers.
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
    /// The size of the Element.  This is either a distance from the Element's anchor 
    /// point to its opposite edge or in many cases a proportion of the distance to the
    /// opposite edge.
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
          RaisePropertyChangingEvent("Size", false);
          base.Size = value;
          Invalidate();
          RaisePropertyChangedEvent("Size", false);
        }
      }
    }
    /// <summary>
    /// Return the drawing element's opacity.  Opacity controls how transparent the element is.
    /// Value range between 0 and 1 where 0 completely transparent and 1 is solid.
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
          RaisePropertyChangingEvent("Opacity", false);
          base.Opacity = value;
          Invalidate();
          RaisePropertyChangedEvent("Opacity", false);
        }
      }
    }
    /// <summary>
    /// PinPoint determines the Element's anchor point and how it grows/shrinks
    /// relative to its anchor point.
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
        if (base.PinPoint != value)
        {
          RaisePropertyChangingEvent("Pinpoint", false);
          base.PinPoint = value;
          Invalidate();
          RaisePropertyChangedEvent("Pinpoint", false);
        }
      }
    }

    /// <summary>
    /// Indicates that the object has been added to a document.
    /// </summary>
    /// <param name="document"></param>
    protected override void OnAddToDiagram(Document document)
    {
      base.OnAddToDiagram(document);

      // The guard keeps the three ports from being added a second time when the element already
      // has connection points.
      if (ConnectionPoints.Count == 0)
      {
        ConnectionPoints.Add(input1);
        ConnectionPoints.Add(input2);
        ConnectionPoints.Add(output1);
      }
      
    }
    protected override void OnSizePositionChanged(EventArgs e)
    {
      base.OnSizePositionChanged(e);

      // A size still in pixels (not sized yet) is replaced with the default symbol size of 0.75 in by 0.25 in.
      // Other unit types keep whatever size was set.
      if (base.Size.GetUnitType() == MeasurementUnitType.Pixel)
      {
      base.Size = new Size2D(new MeasurementUnit(0.75, MeasurementUnitType.Inches), new MeasurementUnit(0.25, MeasurementUnitType.Inches));
      }
    }
    [Category("Operating Conditions"), Description("Temperature"), Hookable(true), Recordable(true), InvalidateOnChanged(true), CycadElement]
    public TemperatureAndUnit Temperature
    {
      get
      {
        return temperature;
      }
      set
      {
        // Unlike the Appearance setters, this one raises change events but calls no Invalidate
        // itself; Pressure behaves the same way.
        if (temperature != value)
        {
          RaisePropertyChangingEvent("Temperature", true);
          temperature = value;
          RaisePropertyChangedEvent("Temperature", true);
        }
      }
    }
    [Category("Operating Conditions"), Description("Pressure"), Hookable(true), Recordable(true), InvalidateOnChanged(true), CycadElement]
    public PressureAndUnit Pressure
    {
      get
      {
        return pressure;
      }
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
  #endregion
    #region IProcessUnit
    /// <summary>
    /// Gets or sets the Design Point
    /// </summary>
    [Browsable(false)]
    public DesignPoint DesignPoint
		{
			get 
			{ 
				return this.designpt; 
			}
			set
			{
				// Stores the design point silently, without raising change events or redrawing.
				if(this.designpt != value)
				{
				  this.designpt = value;
				}
			}
		}

    [ Category("Process Unit"), Description("The number of pieces of equipment that is represented by this symbol.")]
    public int NumberOf
    {
      get
      {
        // Always reports a single piece of equipment; the setter discards any value given to it.
        return 1;
      }
      set
      {
        //not used
      }
    }

    /// <summary>
    /// Gets or sets the Components List
    /// </summary>
    [Browsable(false)]
    public ArrayList ComponentsList
    {
      get { return this.componentsList; }
      set { this.componentsList = value; }
    }

    [Browsable(false)]
    public override string FriendlyTypeName
    {
      get { return "Stream Join"; }
    }
    [Browsable(false)]
    public override string Description
    {
      get { return "Stream Join"; }
    }

		[Description("Set whether the unit is to be calculated."), CycadElement, Category("Calculation")]
		public bool Active
		{
			get
			{
				return this.active;
			}
			set
			{
				if(this.active != value)
				{
					RaisePropertyChangingEvent("Active");
					this.active = value;
					RaisePropertyChangedEvent("Active");
				}
			}
		}

		[Editor(typeof(UIReactionEventEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string Reactions
		{
			get
			{
				return this.reactions;
			}
		}
		[Browsable(false)]
		public ReactionExtList ReactionList
		{
			get
			{
				// Both branches return the field itself, so a null list comes back as null.
				if(this.reactionExtList != null)
				{
					return this.reactionExtList;
				}
				else
				{
					return null;
				}
			}
			set
			{
				if(reactionExtList != value)
				{
					RaisePropertyChangingEvent("ReactionList", true);
					reactionExtList = value;
					RaisePropertyChangedEvent("ReactionList", true);
				}
			}
		}

  
    #region IReactableProcessUnit
    /// <summary>
    /// Gets or sets the process unit ID.
    /// </summary>
    [Category("Process Unit"), Description("ID the the currect unit."), ReadOnly(true)]
    [CycadElement]
    public int ProcessUnitID
    {
      get
      {
        return this.processUnitID;
      }
      set
      {
        // Changes the ID silently, without raising events; it is shown read-only in the property
        // grid.
        if(this.processUnitID != value)
        {
          this.processUnitID = value;
        }
      }
    }

    /// <summary>
    /// Collection of connection points for the element.
    /// </summary>
    [Category("Process Unit"), Description("Connection points for the connection of input and output streams to the unit"), CycadElement]
    new public ConnectionPointCollection ConnectionPoints
    {
      get
      {
        return base.ConnectionPoints;
      }
    }

    [Category("Process Unit"), Description("Gets or sets the ProcessUnitID value."), CycadElement]
    [Editor(typeof(MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string EquipmentTag
		{
			get
			{
				return equipmentTag;
			}
			set
			{
				// The equipment text setters redraw but raise no property events; the tag is the
				// text DrawShape prints below the symbol.
				if(equipmentTag != value)
				{
					equipmentTag = value;
          Invalidate();
				}
			}
		}
    [Category("Process Unit"), Description("A description of the equipment."), CycadElement]
		[Editor(typeof(MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string EquipmentDescription
		{
			get
			{
				return equipmentDescription;
			}
			set
			{
				if(equipmentDescription != value)
				{
					equipmentDescription = value;
          Invalidate();
				}
			}
		}
    [Category("Process Unit"), Description("The type, model or additional name of the equipment."), CycadElement]
		[Editor(typeof(MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string EquipmentType
		{
			get
			{
				return equipmentType;
			}
			set
			{
				if(equipmentType != value)
				{
					equipmentType = value;
          Invalidate();
				}
			}
		}

    #endregion // IReactableProcessUnit
    /// <summary>
    /// Row starts at 0 and is incremented once, so this overload always returns 1.
    /// </summary>
    public int ProcessDesignCriteria()
		{
			int Row = 0;
			Row++;

			return Row;
		}

    #endregion // IProcessUnit
    #region IProcessUnitDynamic
    /// <summary>
    /// Generate XML representation of the dynamic information about the object
    /// </summary>
    /// <param name="node"></param>
    public void XmlProcessUnit(XmlNode node, XmlDocument doc)
    {
      // The ParameterList element is created from the node's own document. Temperature comes
      // first, then Pressure, then the reaction entries, and the element is attached to the node
      // only after it is filled.
      System.Xml.XmlElement param_node = node.OwnerDocument.CreateElement("ParameterList");
      CycadXml cxml = new CycadXml();
      cxml.AppendXmlParameterNode(param_node, "Temperature", Temperature.Temperature, Temperature.Unit);
      cxml.AppendXmlParameterNode(param_node, "Pressure", Pressure.Pressure, Pressure.Unit);

			this.reactionExtList.XmlWriteReactions(param_node);

			node.AppendChild(param_node);
    }

    /// <summary>
    /// Process the result of a dynamic calculation to the object
    /// </summary>
    /// <param name="nodeP"></param>
    public void XmlProcessUnitResults(XmlNode nodeP)
    {
      int d = 4;
      string fmt = "{0:f" + d.ToString() + "}";
      // Only the first ParameterList child of the results node is scanned. Each child is matched
      // by its Name text, names other than Temperature and Pressure are ignored, and if a name
      // repeats, the last one wins. The values are set on the existing condition objects, so no
      // property change events are raised.
      XmlNode paramNode = nodeP.SelectSingleNode("ParameterList");

      if (paramNode != null)
      {
        XmlNodeList nodeParamList = paramNode.ChildNodes;
        if (nodeParamList != null)
        {
          for (int pCount = 0; pCount < nodeParamList.Count; pCount++)
          {
            System.Xml.XmlNode paramListNode = nodeParamList.Item(pCount);
            System.Xml.XmlNode paramNodeName = paramListNode.SelectSingleNode("Name");
            System.Xml.XmlNode paramNodeValue = paramListNode.SelectSingleNode("Value");

            if ((paramNodeName != null) && (paramNodeName.InnerText == "Temperature"))
            {
              Temperature.Temperature = string.Format(fmt, paramNodeValue.InnerText);
            }
            if ((paramNodeName != null) && (paramNodeName.InnerText == "Pressure"))
            {
              Pressure.Pressure = string.Format(fmt, paramNodeValue.InnerText);
            }
          }
        }
      }
    }
    #endregion

		#region Out of the box Reporting support
		/// <summary>
		/// Returns the row it was given unchanged, so this unit adds no rows to the equipment list.
		/// </summary>
		public int EquipmentList(int row, int col, FarPoint.Win.Spread.SheetView shv)
		{
			return row;
		}

		/// <summary>
		/// Formats the computed volume with two decimals in the current culture, followed by a
		/// comma, a space and the unit text; for example, 3.14159 becomes "3.14" followed by ", "
		/// and the units.
		/// </summary>
		string VolumeToUnit()
		{
			MassAndEnergyFlowsProcessUnit unit = new MassAndEnergyFlowsProcessUnit();
			int d = 2;
			string fmt = "{0:f" + d.ToString() + "}";

			double m = unit.VolumeToUnit(this);
			string units = unit.ProcessStreamVolumeUnits();

			return String.Format(fmt, m) + ", " + units;
		}

		/// <summary>
		/// Same formatting as VolumeToUnit, but applied to the design volume.
		/// </summary>
		string VolumeDesignToUnit()
		{
			MassAndEnergyFlowsProcessUnit unit = new MassAndEnergyFlowsProcessUnit();
			int d = 2;
			string fmt = "{0:f" + d.ToString() + "}";

			double m = unit.VolumeDesignToUnit(this);
			string units = unit.ProcessStreamVolumeUnits();

			return String.Format(fmt, m) + ", " + units;
		}

		/// <summary>
		/// Leaves one row blank after Row, lets the reaction list write from there, then adds one
		/// more blank row. For example, with Row 10 the reactions start at row 11; if the list
		/// returns 14, this method returns 15.
		/// </summary>
		public int ProcessDesignCriteria(int Row, FarPoint.Win.Spread.SheetView pdc)
		{
			int rw = 0;
			rw = Row; rw++;

			rw = this.reactionExtList.WriteReactionsPDC(rw, pdc, this.reactionExtList.ReactionList);

			rw++;
			return rw;
		}
		#endregion



    /// <summary>
    /// Draws a T-shape: a line along the full top edge and a vertical line from bottom-center to
    /// top-center. For a box with left 0, right 2, top 0 and bottom 1, the lines are (0,0)-(2,0)
    /// and (1,1)-(1,0).
    /// </summary>
    protected override void DrawShape(IRenderEngine engine)
    {
      // Full rectangle
      Point2D a = new Point2D();      
      a.Y = this.BoundingRectangle.Top;
      a.X = this.BoundingRectangle.Left;

      Point2D b = new Point2D();
      b.Y = this.BoundingRectangle.Top;
      b.X = this.BoundingRectangle.Right;

      Point2D c = new Point2D();
      c.Y = this.BoundingRectangle.Bottom;
      c.X = ((this.BoundingRectangle.Right-this.BoundingRectangle.Left)/2)+this.BoundingRectangle.Left;

      Point2D d = new Point2D();
      d.Y = this.BoundingRectangle.Top;
      d.X = ((this.BoundingRectangle.Right-this.BoundingRectangle.Left)/2) + this.BoundingRectangle.Left;

      Rendering.DrawLine(engine, a, b);
      Rendering.DrawLine(engine, c, d);

      // The tag box is centered under the symbol at three times its width, with a height of half
      // its width, and starts half that height below the bottom edge. For a 0.75 in wide symbol,
      // the box is 2.25 in wide and 0.375 in high, begins 1.125 in left of center and 0.1875 in
      // below the bottom, and the text is centered vertically in it.
      if (this.equipmentTag != "")
      {
        MeasurementUnit height = new MeasurementUnit();
        height = (BoundingRectangle.Right-BoundingRectangle.Left)/2;

        Point2D e = new Point2D();
        e.Y = this.BoundingRectangle.Bottom;
        e.X = (BoundingRectangle.Left+BoundingRectangle.Right)/2;

				MeasurementUnit ae = new MeasurementUnit();
				ae = (BoundingRectangle.Right-BoundingRectangle.Left)*1.5;

				Rectangle2D modBound = new Rectangle2D(e.X-(ae),BoundingRectangle.Bottom+(height/2),ae*2,height);
				ParagraphText fillText = new ParagraphText(this.equipmentTag, modBound);
				fillText.Format.LineAlignment = StringAlignment.Center;
				fillText.RenderFill(engine.Graphics);
      }
		}
		/// <summary>
		/// Determine whether the control currently has the capability of going into open editing mode.
		/// </summary>
		/// <returns></returns>
		public override bool CanEditText()
		{
			// Turns off in-place text editing, so the tag can only be changed through the
			// EquipmentTag property.
			return false;
		}
   

    /// <summary>
    /// Hook the connection point and input events.
    /// </summary>
    protected override void HookConnectionPointsEvents()
    {
      base.HookConnectionPointsEvents();
    }

    /// <summary>
    /// Connect and disconnect add nothing beyond the base handling.
    /// </summary>
    protected override void OnConnectedToPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
    {
      base.OnConnectedToPlugPoint(connectionPoint, plugPoint);
    }
    protected override void OnDisconnectedFromPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
    {
      base.OnDisconnectedFromPlugPoint(connectionPoint, plugPoint);
    }
    /// <summary>
    /// Copy the operating conditions into the shallow copy.
    /// </summary>
    protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
    {
      // The base copy runs first; then, if the copy is a StreamJoin, its temperature and pressure
      // are replaced with clones so that editing the copy's conditions leaves the original
      // unchanged.
      base.CloneInternals(shallowCopy, resetNontransferableData);
      if (!(shallowCopy is StreamJoin))
      {
        return;
      }

      (shallowCopy as StreamJoin).temperature = (TemperatureAndUnit)this.temperature.Clone();
      (shallowCopy as StreamJoin).pressure = (PressureAndUnit)this.pressure.Clone();
    }

    #region InterfaceImplementations

    #region IStreamJoin Implementation

    /// <summary>
    /// These IStreamJoin accessors are plain field access, with no change events and no redraw.
    /// </summary>
    public MassBalanceStream MBStreamIn { get => mbStreamIn; set => mbStreamIn = value; }
    public MassBalanceStream MBStreamOut { get => mbStreamOut; set => mbStreamOut = value; }
    public string Performance { get => performance; set => performance = value; }

    #endregion

    #endregion
  }
}
