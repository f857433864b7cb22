using System;
using System.Drawing;
using System.Xml;
using System.Diagnostics;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Drawing.Design;
using System.Runtime.InteropServices;

using IxdaLio.Serialization;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Design;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;

using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;



namespace DorvoTec
{
	//===========================================================================
	/// <summary>
	/// This is the definition of the FlashDrum element.
	/// </summary>
	///
	// information string for custom 2d element template in elementmodel
	// friendlyname is name that appears in treeview
	// category is name of category that appears in treeview
	[CustomElementType("FlashDrum", "Dana", "Deprecated")]
    [Description("FlashDrum")]
	[CycadElement("FlashDrum")]
	[TypeConverter(typeof(CycadElementTypeConverter))]
    public class FlashDrum : Custom2DElement, IProcessUnit, IDesignPointContainer, IProcessUnitResults, IVolume
    {
        //===========================================================================

		#region Fields

		private bool drawAsBlock;
		private DataPoint datapt;
		private ConnectionPointCollection dataPoints;
		private ConnectionPointCollection designPoints;
		private SeparationsProperty sepProperty;
		private ControlPoint pTagControlPoint;
		private Point2D pTagControlPointOffset;
		private bool active = true;
		private string reactions = "Reactions";
		private System.Collections.ArrayList reactionList = new System.Collections.ArrayList();
		private ReactionExtList reactionExtList = new ReactionExtList();
		private System.Collections.ArrayList separationsList = new System.Collections.ArrayList();
		private System.Collections.ArrayList componentsList = new System.Collections.ArrayList();
		private int processUnitID = -1;
		private VolumeAndUnit volume = new VolumeAndUnit();
		private TemperatureAndUnit temperature = new TemperatureAndUnit();
		private PressureAndUnit pressure = new PressureAndUnit();
		private eEnergyBalance energyBalance = eEnergyBalance.Isothermal;
		private EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit();
		private EnergyRateAndUnit heatLoss = new EnergyRateAndUnit();
		private EnergyLoss heatloss = new EnergyLoss();
		private string equipmentTag = "";
		private string equipmentDescription = "";
		private string equipmentType = "";
		private eDesignMode designMode = eDesignMode.Design;
		private Point2D pTagControlPointLocation = new Point2D(0.5, 0.5, MeasurementUnitType.Inches);
		private string processType = string.Empty;
		private ConnectionPoint input1 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.MiddleLeft, "Feed");
		private ConnectionPoint output1 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.TopCenter, "Vent");
		private ConnectionPoint output2 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.BottomCenter, "Bottoms");
		private DesignPoint designpt = new DesignPoint(ConnectionPointType.Input, ElementPointPositionType.MiddleCenter, "Design Point");
		private int topsStream = -1;
		private eVesselMaterialsOfConstruction materialsOfConstruction = eVesselMaterialsOfConstruction.MildSteel;
		private int numberOf = 1;

		#endregion

		//---------------------------------------------------------------------------
		/// <summary>
		/// Constructor.
		/// </summary>
		public FlashDrum()
		{
			MeasurementUnit lineWeight = new MeasurementUnit(0.75, MeasurementUnitType.Millimeters);
			Style.OutlineProperties.Weight = new LineWeight(lineWeight);
			designPoints = new ConnectionPointCollection(this);
			if (designPoints.Count == 0)
			{
				designPoints.Add(designpt);
			}
		}

		#region Serialization

		//---------------------------------------------------------------------------
		[Description("Constructor.")]
		protected FlashDrum(StructuredDeserializationArchive archive)
			: base(archive)
		{
		}

		//---------------------------------------------------------------------------
		[Description("Serializes the object info part for the element.")]
		protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
		{
			base.SerializeObjectInfo(archive);

			archive.WriteVersion((byte)2, 0, 0, 10);

			archive.Write(processUnitID);

            archive.Write(separationsList.Count);
            for (int count = 0; count < separationsList.Count; count++)
            {
                archive.WriteObject((Separation)separationsList[count]);
            }
			archive.Write((Int32)designMode);
			archive.WriteObject(heatTransferDuty);
            archive.WriteObject(volume);
			archive.WriteObject(temperature);
			archive.WriteObject(pressure);
			archive.Write((Int32)energyBalance);

			archive.Write(equipmentTag);
			archive.Write(equipmentDescription);

			if (designPoints == null)
			{
				archive.Write(0);
			}
			else
			{
				archive.Write(designPoints.Count);
				for (int count = 0; count < designPoints.Count; count++)
				{
					archive.WriteObject((DesignPoint)designPoints[count]);
				}
			}
			archive.WriteObject(designpt);

			DomSerializationHelper.WritePoint2D(archive, pTagControlPointLocation);

                archive.WriteObject(heatloss);

		    archive.Write((Int32)materialsOfConstruction);
            archive.Write((int)numberOf);
            archive.Write(drawAsBlock);
            archive.Write(equipmentType);
            archive.WriteObject(reactionExtList);
            archive.Write(active);
        }

		//---------------------------------------------------------------------------
		[Description("Deserializes the object info part for the element.")]
		protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
		{
			base.DeserializeObjectInfo(archive);

			int version = archive.ReadVersion(2, 0, 0, 10);

		    processUnitID = archive.ReadInt32();
            int nrOfseparations = 0;
            Separation sepTemp;
            nrOfseparations = archive.ReadInt32();
            for (int i = 0; i < nrOfseparations; i++)
            {
                sepTemp = archive.ReadObject() as Separation;
                separationsList.Add(sepTemp);
            }
            if (version < DottedVersion.BuildVersion(1, 0, 0, 2))
            {
                topsStream = archive.ReadInt32(); //calculation options
            }
			designMode = (eDesignMode)archive.ReadInt32();
			heatTransferDuty = archive.ReadObject() as EnergyRateAndUnit;
            volume = archive.ReadObject() as VolumeAndUnit;
			temperature = archive.ReadObject() as TemperatureAndUnit;
			pressure = archive.ReadObject() as PressureAndUnit;
			energyBalance = (eEnergyBalance)archive.ReadInt32();

			equipmentTag = archive.ReadString();
			equipmentDescription = archive.ReadString();

			int count = 0;
			if (version < DottedVersion.BuildVersion(1, 0, 0, 2))
			{
				// old style pinpoints
				count = archive.ReadInt32();
				if (dataPoints == null)
				{
					dataPoints = new ConnectionPointCollection(this);
				}
				if (dataPoints != null)
				{
                    for (int i = 0; i < count; i++)
                    {
                        datapt = archive.ReadObject() as DataPoint;
                        if (datapt != null)
                        {
                            dataPoints.Add(datapt);
                        }
                    }
				}
				datapt = archive.ReadObject() as DataPoint;
			}
			else
			{
				// new shared pinpoints
				count = 0;
				count = archive.ReadInt32();
				if (designPoints == null && count > 0)
				{
					designPoints = new ConnectionPointCollection(this);
				}
				if (designPoints != null)
				{
                    for (int i = 0; i < count; i++)
                    {
                        designpt = archive.ReadObject() as DesignPoint;
                        if (designPoints != null)
                        {
                            designPoints.Add(designpt);
                        }
                    }
				}
				designpt = archive.ReadObject() as DesignPoint;
			}

			pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
			// The tag's offset is not written: it is taken back from the place read, from the
			// centre OnSizePositionChanged places the tag from.
			pTagControlPointOffset = new Point2D(pTagControlPointLocation - BoundingRectangle.Center);
			if (version == DottedVersion.BuildVersion(1, 0, 0, 1))
            {
				heatLoss = archive.ReadObject() as EnergyRateAndUnit;
			}
			if (version > DottedVersion.BuildVersion(1, 0, 0, 2))
			{
				heatloss = archive.ReadObject() as EnergyLoss;
			}
			if (version > DottedVersion.BuildVersion(1, 0, 0, 4))
			{
				materialsOfConstruction = (eVesselMaterialsOfConstruction)archive.ReadInt32();
			}
			if(version > DottedVersion.BuildVersion(1, 0, 0, 5))
			{
				numberOf = archive.ReadInt32();
			}
            if(version > DottedVersion.BuildVersion(1, 0, 0, 6))
            {
                drawAsBlock = archive.ReadBoolean();
            }
            if (version > DottedVersion.BuildVersion(1, 0, 0, 7))
            {
                equipmentType = archive.ReadString();
            }
            if (version > DottedVersion.BuildVersion(1, 0, 0, 8))
            {
                if (version < DottedVersion.BuildVersion(2, 0, 0, 0))
                {
                    int reactionsCount = archive.ReadInt32();
                    for (int i = 0; i < reactionsCount; i++)
                    {
                        reactionExtList.ReactionList.Add(archive.ReadObject() as Reaction);
                    }
                }
                else
                {
                    reactionExtList = archive.ReadObject() as ReactionExtList;
                }
            }
            if (version > DottedVersion.BuildVersion(1, 0, 0, 9))
            {
                active = archive.ReadBoolean();
            }
        }

		#endregion

		//---------------------------------------------------------------------------
		#region Public Properties

		#region Appearance

		//---------------------------------------------------------------------------
		/// <summary>
		/// Text description that is drawn when the unit is drawn as a block.
		/// </summary>
		[Category("Appearance")]
		[Description("Text description that is drawn when the unit is drawn as a block.")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true), MergableProperty(false)]
		[CycadElement]
		public new string Text
		{
			get { return base.Text; }
			set
			{
				if (base.Text != value)
				{
					RaisePropertyChangingEvent("Text", false);
					base.Text = value;
					Invalidate();
					RaisePropertyChangedEvent("Text", false);
				}
			}
		}
        //---------------------------------------------------------------------------
        /// <summary>
        /// Display Drawing Mode
        /// </summary>
		[Category("Appearance")]
		[Description("Draw the unit as a block. Used when the drawing type is a Block Flow Diagram")]
		[CycadElement]
		public bool DrawAsBlock
        {
            get { return drawAsBlock; }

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


        //---------------------------------------------------------------------------
        /// <summary>
        /// Element instance visibility
        /// </summary>
		[Category("Appearance")]
		[Description("Visibility")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true), MergableProperty(false)]
		[CycadElement]
		public new bool Visible
		{
			get { return base.Visible; }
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

		//---------------------------------------------------------------------------
		/// <summary>
		/// Element instance style.
		/// </summary>
		[Category("Appearance")]
		[Description("Style")]
		[CycadElement]
		public new Style Style
		{
			get { return base.Style; }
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

		//---------------------------------------------------------------------------
		/// <summary>
		/// The Layer collection.
		/// </summary>
		[Category("Appearance")]
		[Description("Set the layer to which this drawing element belongs.")]
		[CycadElement]
		public new ElementLayerCollection Layers
		{
			get { return base.Layers; }
		}


		//---------------------------------------------------------------------------
		/// <summary>
		/// Size in world units of the element.  This is the size of the bounding rectangle.
		/// </summary>
		[Category("Appearance")]
		[Description("Size")]
		[CycadElement]
		public new Size2D Size
		{
			get { return base.Size; }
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

		//---------------------------------------------------------------------------
		/// <summary>
		/// Determines the opacity of the unit.
		/// </summary>
		[Category("Appearance")]
		[Description("Opacity")]
		[CycadElement]
		public new float Opacity
		{
			get { return base.Opacity; }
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

		//---------------------------------------------------------------------------
		/// <summary>
		/// PinPoint position.
		/// </summary>
		[Category("Appearance")]
		[Description("Pinpoint")]
		[CycadElement]
		public new ElementPinPoint PinPoint
		{
			get { return base.PinPoint; }
			set
			{
				if (base.PinPoint != value)
				{
					RaisePropertyChangingEvent("Pinpoint", false);
					base.PinPoint = (IxdaLio.CycadDOM.ElementPinPoint)value;
					Invalidate();
					RaisePropertyChangedEvent("Pinpoint", false);
				}
			}
		}
        //---------------------------------------------------------------------------
        [Category("EnergyBalance")]
        [CycadElement]
        public EnergyLoss HeatLoss
        {
            get { return heatloss; }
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

        //---------------------------------------------------------------------------
        /// <summary>
        /// Reactions Property Editor
        /// </summary>
		[XmlIgnore]		// needed so the XML serializer doesn't puke
		[Category("Calculation")]
		[Description("Reactions Property Editor")]
		[Hookable(true), InvalidateOnChanged(true), MergableProperty(false)]
		[CycadElement]
		[Editor(typeof(UIReactionEventEditor), typeof(UITypeEditor))]
		public string Reactions
		{
			get { return reactions; }
		}

		[Browsable(false)]
		public ReactionExtList ReactionList
		{
			get
			{
				if (reactionExtList != null)
				{
					return reactionExtList;
				}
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

		//---------------------------------------------------------------------------
		[Category("Process Unit")]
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
		//---------------------------------------------------------------------------
		[Browsable(false)]
		public DesignPoint DesignPoint
		{
			get { return designpt; }
			set
			{
				if (designpt != value)
				{
					designpt = value;
				}
			}
		}
		//---------------------------------------------------------------------------
		/// <summary>
		/// Separation factors for each component in feed stream
		/// </summary>
		[XmlIgnore]		// needed so the XML serializer doesn't puke
        [Category("Separations")]
		[Description("Separation factors for each component in feed stream")]
		[Hookable(true), InvalidateOnChanged(true), MergableProperty(false)]
		[Editor(typeof(UISeparationEventEditor), typeof(UITypeEditor))]
		public SeparationsProperty Separations
		{
			get { return sepProperty; }
		}

		//---------------------------------------------------------------------------
		[Category("Process Unit")]
		[Description("Connection points for the connection of input and output streams to the unit")]
		[CycadElement]
		public new ConnectionPointCollection ConnectionPoints
		{
			get { return base.ConnectionPoints; }
		}
		//---------------------------------------------------------------------------
        /// <summary>
        /// Number of this equipment or multiple items
        /// </summary>
		[CycadElement]
		[Category("Process Unit")]
		[Description("The number of pieces of equipment that is represented by this symbol.")]
        public int NumberOf
        {
			get { return numberOf; }
			set 
			{
				RaisePropertyChangingEvent("NumberOf", false);
				numberOf = value;
				RaisePropertyChangedEvent("NumberOf", false);
			}
        }
		//---------------------------------------------------------------------------
        /// <summary>
        /// Components list from root DOM document
        /// </summary>
		public System.Collections.ArrayList ComponentsList
		{
			get { return componentsList; }
			set
			{
				componentsList = value;
			}
		}

		//---------------------------------------------------------------------------
		[Browsable(false)]
		public System.Collections.ArrayList SeparationsList
		{
			get
			{
				if (separationsList != null)
				{
					return separationsList;
				}
				return null;
			}
			set
			{
				if (separationsList != value)
				{
					RaisePropertyChangingEvent("SeparationsList", true);
					separationsList = value;
					RaisePropertyChangedEvent("SeparationsList", true);
				}
			}
		}

		//---------------------------------------------------------------------------
        /// <summary>
        /// Tagname (short) of Equipment.
        /// </summary>
        [Category("Process Unit")]
        [Description("Sets the equipment number or tag name.")]
        [CycadElement]
        [Editor(typeof(MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string EquipmentTag
        {
            get { return equipmentTag; }
            set
            {
                if (equipmentTag != value)
                {
                    equipmentTag = value;
                    Invalidate();
                }
            }
        }
        //---------------------------------------------------------------------------
        /// <summary>
        /// Discription (long) of Equipment.
        /// </summary>
        [Category("Process Unit")]
        [Description("Sets the description of the equipment.")]
        [CycadElement]
        [Editor(typeof(MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string EquipmentDescription
        {
            get { return equipmentDescription; }
            set
            {
                if (equipmentDescription != value)
                {
                    equipmentDescription = value;
                    Invalidate();
                }
            }
        }
        //---------------------------------------------------------------------------
        /// <summary>
        /// Equipment Type
        /// </summary>
        [Category("Process Unit")]
        [Description("The type, model or additional name of the equipment.")]
        [CycadElement]
        [Editor(typeof(MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string EquipmentType
        {
            get { return equipmentType; }
            set
            {
                if (equipmentType != value)
                {
                    equipmentType = value;
                    Invalidate();
                }
            }
        }
        //---------------------------------------------------------------------------
        /// <summary>
        /// Gets a friendly non-localized dom type name string.
        /// </summary>
        [Browsable(false)]
        public override string FriendlyTypeName
        {
            get { return "FlashDrum"; }
        }


        //---------------------------------------------------------------------------
        /// <summary>
        /// Gets the description of the element.
        /// </summary>
        [Browsable(false)]
        public override string Description
        {
            get { return "FlashDrum"; }
        }


        //---------------------------------------------------------------------------
        /// <summary>
        /// Set whether the unit is to be calculated.
        /// </summary>
        [CycadElement]
        [Category("Calculation")]
        [Description("Set whether the unit is to be calculated.")]
        public bool Active
        {
            get { return active; }
            set
            {
                if(active != value)
                {
                    RaisePropertyChangingEvent("Active");
                    active = value;
                    RaisePropertyChangedEvent("Active");
                }
            }
        }

        //---------------------------------------------------------------------------
		/// <summary>
		/// Id that references the equipment table in root dom
		/// </summary>
		[Category("Process Unit")]
		[Description("ID the the currect unit.")]
		[ReadOnly(true)]
		[CycadElement]
		public int ProcessUnitID
		{
			get { return processUnitID; }
			set
			{
				if (processUnitID != value)
				{
					processUnitID = value;
				}
			}
		}

		//---------------------------------------------------------------------------
		/// <summary>
		/// The stream number from the table connected to the tops output
		/// </summary>
		[Category("Process Unit")]
		[ReadOnly(true)]
		public int TopsStreamNumber
		{
			get { return topsStream; }
			set 
			{
				if (topsStream != value)
				{
					topsStream = value;
				}
			}
		}

        //---------------------------------------------------------------------------
		[Category("Calculation")]
		[Description("Sets the calculation mode.")]
		public eDesignMode DesignMode
		{
			get { return designMode; }
			set
			{
				if (designMode != value)
				{
					designMode = value;
				}
			}
		}
        //---------------------------------------------------------------------------
        /// <summary>
        /// Process type of the unit.
        /// </summary>
        [Category("Process Unit")]
        [Description("Gets or sets the Process Type.")]
        [CycadElement]
        public string ProcessType
        {
            get 
			{ 
				string xx = this.ToString();
				string[] yy = new string[] {"",""};
				yy = xx.Split(new char[] { '.' });
				processType = yy[1];
                return processType; 
            }
            set
            {
                if (processType != value)
                {
                    processType = value;
                }
            }
        }
        //---------------------------------------------------------------------------
        /// <summary>
        /// Use volume for calculations
		/// </summary>
		[Category("Calculation")]
		[Description("Total Volume")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true)]
        [CycadElement]
        public VolumeAndUnit Volume
        {
            get { return volume; }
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
		//---------------------------------------------------------------------------
		/// <summary>
		/// Temperature
		/// </summary>
		[Category("Operating Conditions")]
		[Description("Operating Temperature")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true)]
		[CycadElement]
		public TemperatureAndUnit Temperature
		{
			get { return temperature; }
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
        //---------------------------------------------------------------------------
		/// <summary>
		/// Pressure
		/// </summary>
		[Category("Operating Conditions")]
		[Description("Operating Pressure")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true)]
		[CycadElement]
		public PressureAndUnit Pressure
		{
			get { return pressure; }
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
        //---------------------------------------------------------------------------
        /// <summary>
        /// Energy balance mode
        /// </summary>
        [Category("EnergyBalance")]
        [Description("Heat loss mode")]
        [CycadElement]
        public eEnergyBalance EnergyBalance
        {
            get { return energyBalance; }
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

        //---------------------------------------------------------------------------
		[Category("EnergyBalance")]
		[CycadElement]
		public EnergyRateAndUnit HeatTransferDuty
		{
			get { return heatTransferDuty; }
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
        //---------------------------------------------------------------------------
		[Category("Vessel")]
		[Description("Vessel materials of construction")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true)]
		[CycadElement]
		public eVesselMaterialsOfConstruction MaterialsOfConstruction
		{
			get { return materialsOfConstruction; }
			set
			{
				if(materialsOfConstruction != value)
				{
					RaisePropertyChangingEvent("MaterialsOfConstruction", true);
					materialsOfConstruction = value;
					RaisePropertyChangedEvent("MaterialsOfConstruction", true);
				}
			}
		}

		#region Settings

		//---------------------------------------------------------------------------
		/// <summary>
		/// Position of the equipment tag control point.
		/// </summary>
		[Category("Process Unit")]
		[ReadOnly(true)]
		[Description("Position of the TagControlPoint")]
		public Point2D EquipmentTagControlPoint
		{
			get { return pTagControlPointLocation; }
			set
			{
				Point2D pTagControlPoint = value;
				if (pTagControlPointLocation != pTagControlPoint)
				{
					RaisePropertyChangingEvent("pTagControlPoint");
					RaiseSizePositionChangingEvent();
					pTagControlPointLocation = pTagControlPoint;
					RaiseSizePositionChangedEvent();
					RaisePropertyChangedEvent("pTagControlPoint");
				}
			}
		}

		#endregion

		#endregion

		#endregion
        //---------------------------------------------------------------------------
		#region Protected Methods
		// ----------------------------------------------------------------
		// control points
		// ----------------------------------------------------------------
		/// <summary>
		/// Build a collection of control points candidates for this element.  A subset of 
		/// the candidates will actually be used by the element.
		/// </summary>
		/// <returns>Candidate control points.</returns>
		protected override ControlPointCollection BuildControlPoints()
		{
			ControlPointCollection controlPointCandidates = base.BuildControlPoints();

			if (pTagControlPoint == null)
			{
				pTagControlPoint = new ControlPoint(ElementPointPositionType.None, Point2DExtended.Empty);
				pTagControlPoint.FillColor = Color.Yellow;
			}
			controlPointCandidates.Add(pTagControlPoint);

			return controlPointCandidates;
		}

		//---------------------------------------------------------------------------
		/// <summary>
		/// Callback to determine whether the element supports location callbacks for a given element point.  
		/// </summary>
		/// <remarks>
		/// If the current unit needs to provide point callbacks
		/// then this function must be overridden and must return true when specific points
		/// are queried.  This function should probably call back into the base class to 
		/// determine whether base points return this value.
		/// <para>
		/// This is the function that should be overridden by the EQUIPMENT writer.  See the 
		/// following examples:<br />
		/// // Check for my special points.<br />
		/// if(elementPoint == this.MySpecialPoint)<br />
		/// {<br />
		/// &nbsp;&nbsp;    return true;<br />
		/// }<br />
		/// // Let the base handle base points.<br />
		/// return base.CbGetElementPointCallbackSupported(elementPoint);<br />
		/// </para>
		/// <para>
		/// The EQUIPMENT writer should never call this method.  CAVEAT: calling this method from
		/// NON OVERRIDDEN methods will cause infinite recursion!
		/// </para>
		/// </remarks>
		/// <param name="elementPoint">Element point to be checked.</param>
		/// <returns><b>true</b> if the element point provides callbacks, <b>false</b> otherwise</returns>
		public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
		{
			if (elementPoint == pTagControlPoint)
			{
				return true;
			}

			// Let the base handle all other points.
			return base.GetElementPointCallbackSupported(elementPoint);
		}

		//---------------------------------------------------------------------------
		/// <summary>
		/// Callback to obtain the location of an element point in world units.
		/// </summary>
		/// <remarks>
		/// This is the function that should be overridden by the EQUIPMENT writer.  See the 
		/// following examples:<br />
		/// // Check for my special points.<br />
		/// if(elementPoint == this.TopConnectionPoint)<br />
		/// {<br />
		/// &nbsp;&nbsp;    return new Point2D(this.Left + (this.Width / 2), this.Top);<br />
		/// }<br />
		/// if(elementPoint == this.RightConnectionPoint)<br />
		/// {<br />
		/// &nbsp;&nbsp;    return new Point2D(this.Left + this.Width, this.Top + (this.Height / 2));<br />
		/// }<br />
		/// if(elementPoint == this.BottomConnectionPoint)<br />
		/// {<br />
		/// &nbsp;&nbsp;    return new Point2D(this.Left + (this.Width / 2), this.Top + this.Height);<br />
		/// }<br />
		/// if(elementPoint == this.LeftConnectionPoint)<br />
		/// {<br />
		/// &nbsp;&nbsp;    return new Point2D(this.Left, this.Top + (this.Height / 2));<br />
		/// }<br />
		/// <br />
		/// // Let the base class handle the resize handles.<br />
		/// return base.CbGetElementPointLocation(elementPoint);<br />
		/// <para>
		/// The EQUIPMENT writer should never call this method.  CAVEAT: calling this method from
		/// NON OVERRIDDEN methods will cause infinite recursion!
		/// </para>
		/// </remarks>
		/// <param name="elementPoint">Element point for which the callback is being made.</param>
		/// <returns>
		/// Location in world units of the element point.
		/// </returns>
		public override Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
		{
			if (elementPoint == pTagControlPoint)
			{
				return pTagControlPointLocation;
			}

			return base.GetElementPointLocationCallback(elementPoint);
		}

		//---------------------------------------------------------------------------
		/// <summary>
		/// Callback to determine whether an element support the ability to move along a certain axis.
		/// This callback is optional (<b>true</b> is returned).
		/// </summary>
		/// <param name="elementPoint">Element point that the move request originates from.</param>
		/// <param name="offset">
		/// World offset of the axis along which to move the element point.  Optionally returns a 
		/// the actual movement in world units on the <b>X</b> and <b>Y</b> axes required to satisfy what the
		/// caller requested.  This parameter is relevant when the user attempts to move a 
		/// vertex point to a position such that one of the surrounding sides will pass through
		/// the illegal region and thereby triggers this callback.  In the case of vertex move
		/// operations the sides adjacent to the vertex being moved are "hopped" to a legal region.
		/// In such cases the caller will supply some X and Y offset values, but the foo may be altered 
		/// to reflect the actual shift that will take place.  In so doing the vertex will effectively "jump" out of the
		/// illegal region and in the opposite direction.  This is done to make the object appear to
		/// hold its general position as the vertex is dragged inside of it.
		/// </param>
		/// <param name="allowAdjustingOffset">
		/// <b>true</b> if the caller is allowing offset adjustment, <b>false</b> otherwise.
		/// If <b>false</b> the element is not allowed to effectively trick the caller into moving
		/// the element point a different amount than requested.
		/// </param>
		/// <returns><b>true</b> if the element point can be moved along the specified amount, <b>false</b> otherwise.</returns>
		public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset) 
		{
			return true;
		}

		//---------------------------------------------------------------------------
		public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset) 
		{
			if (elementPoint == pTagControlPoint)
			{
				Point2D location = this.EquipmentTagControlPoint;
				location.Offset(offset);
				pTagControlPointOffset.X = location.X - this.BoundingRectangle.Center.X;
				pTagControlPointOffset.Y = location.Y - this.BoundingRectangle.Center.Y;
				this.EquipmentTagControlPoint = location;
			}
		}
		#endregion

        //---------------------------------------------------------------------------
        /// <summary>
        /// Writes the unit parameters to XML.
        /// </summary>
        /// <param name="node">The XML node connected to the flash drum node.</param>
        /// <param name="doc">XMLDocument to export to</param>
        public void XmlProcessUnit(XmlNode node, XmlDocument doc)
        {
            // parameter list 1
            XmlElement parameterList = node.OwnerDocument.CreateElement("ParameterList");

            CycadXml cx = new CycadXml();
            // Separation List 1
            Separation separation = new Separation();
            separation.XmlWriteSeparations(separationsList, parameterList);

            // Design Mode 2
            cx.AppendXmlParameterNode(parameterList, "Design Mode", this.designMode.ToString(), "");
            // Temperature 3
            cx.AppendXmlParameterNode(parameterList, "Temperature", this.temperature.Temperature, this.temperature.Unit);
            // Pressure 4
            cx.AppendXmlParameterNode(parameterList, "Pressure", this.pressure.Pressure, this.pressure.Unit);
            // Volume 5
            cx.AppendXmlParameterUtilNode(parameterList, "Volume", Volume.Volume, Volume.Unit, Volume.VolumeLiquid); 

            // EnergyBalanceList is a ChildList node
            XmlElement energyBalanceList = parameterList.OwnerDocument.CreateElement("EnergyBalanceList");
            CycadXml cxList = new CycadXml();
            // Energy Balance 6
            cxList.AppendXmlParameterNode(energyBalanceList, "Energy Balance", this.energyBalance.ToString(), "");
            // Heat Duty 7
            cxList.AppendXmlParameterNode(energyBalanceList, "Heat Duty", this.heatTransferDuty.EnergyRate, this.heatTransferDuty.Unit);

            // Heat loss Mode 8
            EnergyLoss heatloss2 = new EnergyLoss();
            heatloss2.XmlHeatLoss(this.heatloss, energyBalanceList);

            // add ChildList node
            parameterList.AppendChild(energyBalanceList);

            // Reactions lists 1
            reactionExtList.XmlWriteReactions(parameterList);

            // add ParameterList node
            node.AppendChild(parameterList);
        }

        //---------------------------------------------------------------------------        
        /// <summary>
        /// Unit as Equipment install
        /// </summary>
		/// <param name="row">Export Excel Row</param>
		/// <param name="col">Export Excel Column</param>
		/// <param name="shv">Excel Sheet to export to.</param>
		public int EquipmentList(int row, int col, SheetView shv)
		{
			int colCount = col;
			int rowCount = row;

			double valStart;
			double valEnd;
			double valADIFF;

			colCount++;
			if (equipmentType == "")
			{
				equipmentType = processType;
			}
			shv.Cells[rowCount, colCount].Text = this.equipmentType;
			colCount++;
			colCount++;
			shv.Cells[rowCount, colCount].Text = this.Temperature.Temperature + ", " + this.Temperature.Unit;
			colCount++;
			shv.Cells[rowCount, colCount].Text = this.Pressure.Pressure + ", " + this.Pressure.Unit;
			colCount++;
			shv.Cells[rowCount, colCount].Text = VolumeToUnit();
			colCount++;
			shv.Cells[rowCount, colCount].Text = VolumeDesignToUnit();
			colCount++;
			shv.Cells[rowCount, colCount].Text = this.materialsOfConstruction.ToString();

            NumberCellType numberCellType = new NumberCellType();
            numberCellType.DecimalPlaces = 4;

			colCount++;
			valStart = MassToUnit();
			shv.Cells[rowCount, colCount].Value = MassToUnit();
			shv.Cells[rowCount, colCount].CellType = numberCellType;

			colCount++;
			valEnd = MassFromUnit();
			shv.Cells[rowCount, colCount].Value = valEnd;
			shv.Cells[rowCount, colCount].CellType = numberCellType;

			colCount++;
			valADIFF = valEnd - valStart;
			shv.Cells[rowCount, colCount].Value = valADIFF;
			shv.Cells[rowCount, colCount].CellType = numberCellType;

			colCount++;
			shv.Cells[rowCount, colCount].Text = this.heatTransferDuty.EnergyRate + " " + this.heatTransferDuty.Unit;

			return rowCount;
		}
		//---------------------------------------------------------------------------
		private double MassToUnit()
		{
			MassAndEnergyFlowsProcessUnit masses = new MassAndEnergyFlowsProcessUnit();
			return masses.MassToUnit(this);
		}
		//---------------------------------------------------------------------------
		private double MassFromUnit()
		{
			MassAndEnergyFlowsProcessUnit masses = new MassAndEnergyFlowsProcessUnit();
			return masses.MassFromUnit(this);
		}
		//---------------------------------------------------------------------------
		private string VolumeToUnit()
        {
            MassAndEnergyFlowsProcessUnit masses = new MassAndEnergyFlowsProcessUnit();
            int rd = 2;
            string form = "{0:f" + rd.ToString() + "}";
            double vol = masses.VolumeToUnit(this);
            string unit = masses.ProcessStreamVolumeUnits();
            return (string.Format(form, vol)) + ", " + unit;
        }
        //---------------------------------------------------------------------------
        private string VolumeDesignToUnit()
        {
            MassAndEnergyFlowsProcessUnit masses = new MassAndEnergyFlowsProcessUnit();
            int rd = 2;
            string form = "{0:f" + rd.ToString() + "}";
            double vol = masses.VolumeDesignToUnit(this);
            string unit = masses.ProcessStreamVolumeUnits();
            return (string.Format(form, vol)) + ", " + unit;

        }
  
        //---------------------------------------------------------------------------        
        /// <summary>
        /// Process Design Criteria Item
        /// </summary>
		/// <param name="row"></param>
		/// <param name="pdc"></param>
		/// <returns></returns>
        public int ProcessDesignCriteria(int row, SheetView pdc)
        {
            int rowCount =0;

            rowCount = row;
			rowCount++;
			rowCount++;
			pdc.Cells[rowCount, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
            pdc.Cells[rowCount, 1].Text = "Equipment";
			rowCount++;
			pdc.Cells[rowCount, 1].Text = "Type";
            if (equipmentType == "")
            {
                equipmentType = processType;
            }
			pdc.Cells[rowCount, 3].Text = equipmentType;
			rowCount++;
			pdc.Cells[rowCount, 1].Text = "Number of units";
			pdc.Cells[rowCount, 3].Text = numberOf.ToString();
			rowCount++;
			pdc.Cells[rowCount, 1].Text = "Volume";
            pdc.Cells[rowCount, 3].Text = this.Volume.Volume;
            pdc.Cells[rowCount, 4].Text = this.Volume.Unit;
			rowCount++;
			pdc.Cells[rowCount, 1].Text = "Materials Of Construction";
			pdc.Cells[rowCount, 3].Text = this.materialsOfConstruction.ToString();
			rowCount++;
			rowCount++;
			pdc.Cells[rowCount, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
			pdc.Cells[rowCount, 1].Text = "Operating Conditions";
			rowCount++;
            pdc.Cells[rowCount, 1].Text = "Temperature";
            pdc.Cells[rowCount, 3].Text = temperature.Temperature;
            pdc.Cells[rowCount, 4].Text = temperature.Unit;
			rowCount++;
            pdc.Cells[rowCount, 1].Text = "Pressure";
			pdc.Cells[rowCount, 3].Text = pressure.Pressure;
			pdc.Cells[rowCount, 4].Text = pressure.Unit;

			rowCount++;
			rowCount++;
			pdc.Cells[rowCount, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
			pdc.Cells[rowCount, 1].Text = "Mass Balance";
			rowCount++;

            for( int i = row; i <= rowCount; i++)
            {
                pdc.Cells[i, 3].HorizontalAlignment = CellHorizontalAlignment.Right;
                pdc.Cells[i, 4].HorizontalAlignment = CellHorizontalAlignment.Right;
            }

            return rowCount;
        }

        #region Drawing

        //---------------------------------------------------------------------------
        /// <summary>
        /// Drawing
        /// </summary>
        /// <param name="engine">Render engine.</param>
        protected override void DrawShape(IRenderEngine engine)
		{
			if (drawAsBlock)
			{
				// fill as rectangle
				Rendering.FillGeometryPrimitive(engine, BoundingRectangle);

				// draw outline as rectangle
				Rendering.DrawGeometryPrimitive(engine, BoundingRectangle);

				// draw text
				IRenderGraphics g = engine.Graphics;

				Angle angl = new Angle(0, AngleUnitType.Degrees);

				IRenderGraphicsState renderState = g.SaveState();

				TransformOperationQueue queue = new TransformOperationQueue();
				Point2D ptC = new Point2D();
				ParagraphText txt = new ParagraphText(Text, Rectangle2D.Empty);
				if (txt != null)
				{
					Size2D size = Rendering.MeasureString(engine, txt.Text);
					Rectangle2D rect = new Rectangle2D(
						(this.BoundingRectangle.Center.X - (size.Width / 2)),
						(this.BoundingRectangle.Center.Y - (size.Height / 2)),
						size.Width, size.Height);

					txt.BoundingRectangle = this.BoundingRectangle;
					ptC = txt.BoundingRectangle.Center;

					queue.Enqueue(new TransformRotate(angl, ptC));
					g.Transform = queue.GetCompositeMatrix(g.UnitType);

					Point2D ptF = new Point2D();
					ptF.X = txt.BoundingRectangle.Center.X;
					ptF.Y = txt.BoundingRectangle.Center.Y;

					ptF = GetTransformedPoint(ptF);

					rect = new Rectangle2D(
						(ptF.X - (this.BoundingRectangle.Width / 2))
						, (ptF.Y - (this.BoundingRectangle.Height / 2))
						, this.BoundingRectangle.Width, this.BoundingRectangle.Height);

					txt.BoundingRectangle = rect;

					CoordinateConverter.WorldToPage(this, txt).RenderFill(g);
				}
				g.RestoreState(renderState);
			}
			else
			{
				MeasurementUnit ellipseAdj;
				ellipseAdj = (BoundingRectangle.Right - BoundingRectangle.Left)/ 2;

				Point2D rectpoint, rectsize;
				rectpoint = new Point2D();
				rectsize = new Point2D();
				rectpoint.Y = BoundingRectangle.Top + (ellipseAdj / 2);
				rectpoint.X = BoundingRectangle.Left;
				rectsize.Y = BoundingRectangle.Top + (ellipseAdj / 2);
				rectsize.X = BoundingRectangle.Right;

				Point2D rectOpoint;
				rectOpoint = new Point2D();
				rectOpoint.Y = BoundingRectangle.Bottom - (ellipseAdj / 2);
				rectOpoint.X = BoundingRectangle.Left;

				Rectangle2D rect = new Rectangle2D(
					 rectpoint.X, rectpoint.Y
					, rectsize.X - rectpoint.X, rectOpoint.Y - rectpoint.Y);
				Rectangle2D rectA = new Rectangle2D(
					rectpoint.X, (rectpoint.Y - (ellipseAdj / 2))
					, rectsize.X - rectpoint.X, ellipseAdj);

				Rectangle2D rectAB = new Rectangle2D(
					rectOpoint.X, (rectOpoint.Y - (ellipseAdj / 2))
					, rectsize.X - rectOpoint.X, ellipseAdj);

				Rendering.DrawRectangle(engine, rect);        //Draw Straght section
				Rendering.DrawArc(engine, rectA, 180, 180);    //Draw Top Ellipse section
				Rendering.DrawArc(engine, rectAB, 0, 180);    //Draw Base Ellipse section
			}
		}

		//---------------------------------------------------------------------------
		protected override void DrawText(IRenderEngine engine)
		{
			if (equipmentTag != "" && equipmentTag != " ")
			{
				RotateTag(engine);
			}
		}
		//
		private void RotateTag(IRenderEngine engine)
		{
			using (Style newTextStyle = new IxdaLio.CycadDOM.Style())
			{
				newTextStyle.TextProperties.VerticalAlignment = IxdaLio.CycadDOM.VerticalAlignment.Top;
				newTextStyle.TextProperties.HorizontalAlignment = System.Drawing.StringAlignment.Near;

				newTextStyle.OutlineProperties.Weight = LineWeight.Thin;


				using (System.Drawing.Font newFont = new System.Drawing.Font(Style.TextProperties.Font.Name, Style.TextProperties.Font.Size, Style.TextProperties.Font.Style))
				{

					newTextStyle.TextProperties.Font = newFont;

					engine.Graphics.SetStyle(newTextStyle);
					IRenderGraphics g = engine.Graphics;

					ParagraphText textpg = new ParagraphText("", Rectangle2D.Empty);
					textpg.Text = equipmentTag;
					Size2D size = Rendering.MeasureString(engine, equipmentTag);
					textpg.BoundingRectangle = new Rectangle2D((EquipmentTagControlPoint.X - size.Width / 2), (EquipmentTagControlPoint.Y - size.Height / 2), size.Width, size.Height);

					Angle angl = new Angle(0d, AngleUnitType.Degrees);

					IRenderGraphicsState renderState = g.SaveState();

					TransformOperationQueue queue = new TransformOperationQueue();
					Point2D ptC = new Point2D();
					if (textpg != null)
					{
						ptC = CoordinateConverter.WorldToPage(this, textpg.BoundingRectangle.Center);
					}

					if (textpg == null)
					{
						return;
					}
					queue.Enqueue(new TransformRotate(angl, ptC));
					g.Transform = queue.GetCompositeMatrix(g.UnitType);


					g.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.5, MeasurementUnitType.Millimeters));

					CoordinateConverter.WorldToPage(this, textpg).RenderFill(g);
					CoordinateConverter.WorldToPage(this, textpg.BoundingRectangle).RenderOutline(g);

					g.RestoreState(renderState);
				}
			}
		}
		#endregion

        //-------------------------------------------------------------------------
        #region Public Methods
        /// <summary>
        /// Determines whether a gluing between these glue points is allowed.
        /// This method is called when a hot glue is initiated, this gives you a
        /// chance to prevent this element point of being to plugged in to any
        /// other element.  An explicit check is made against the target element
        /// in "CanPlug" so no check for this condition is necessary here.
        /// </summary>
        /// <param name="plugPoint">Element point being plugged.</param>
        /// <param name="connectionPoint">Element point to be plugged into.</param>
        /// <returns><B>true</B> if a gluing between the glue points is allowed, <B>false</B> otherwise.</returns>
        public override bool CanGlue(ElementPoint plugPoint, ElementPoint connectionPoint)
		{
			if (plugPoint.Owner.Description == "ProcessStream" && connectionPoint.Description == "Data Point - Output")
			{
				return false;
			}
			else if (plugPoint.Owner.Description == "Routing connector" && connectionPoint.Description != "Data Point - Output")
			{
				return false;
			}
			return base.CanGlue(plugPoint, connectionPoint);
		}
		//---------------------------------------------------------------------------
		/// <summary>
		/// Text editing is not supported by this unit.
		/// </summary>
		public override bool CanEditText()
		{
			return false;
		}

        #endregion
        //---------------------------------------------------------------------------
		#region Protected Methods
		/// <summary>
		/// The subclass can provide a convenient place to create any internal
		/// heap-based data just before the object is added to a document.
		/// Since the element may have been created via a de-serialization (e.g. persistence)
		/// this is the place to create p/invoke stuff.
		/// This method is called when the unit is added to a document.
		/// </summary>
		/// <param name="document">Document to which this object is being added.</param>
		protected override void OnAddToDiagram(Document document)
        {
            base.OnAddToDiagram(document);

			designpt.ComponentsList = this.componentsList;

			// if unit was loaded from dom.xml file, pinpoints and or sepLists 
			// from dom.xml have already been loaded through serialisation 
			// ignore these unless the pinpoint list is a new unit.
			// When component lists update ok, then create the data table for each new unit

			// for new units only
			if (ConnectionPoints.Count == 0)
			{
				ConnectionPoints.Add(input1);
				ConnectionPoints.Add(output1);
				ConnectionPoints.Add(output2);
				ConnectionPoints.Add(designpt);
			}
            for (int j = 0; j < componentsList.Count; j++)
            {
                separationsList.Add(new Separation(((ProcessComponent)componentsList[j]).ChemicalFormulaName,
                                                   ((ProcessComponent)componentsList[j]).State,
                                                   ((ProcessComponent)componentsList[j]).Component, "0.0",""));
            }

			Point2D point;
			point = base.BoundingRectangle.Center;
			if (pTagControlPointOffset == new Point2D())
				pTagControlPointOffset.Y += (base.BoundingRectangle.Height / 2) * 1.5;
			point.Offset(pTagControlPointOffset);
			pTagControlPointLocation = point;

            // position connection points
            PositionConnectionPoints();	
		}

		///------------------------------------------------------------------------
		/// <summary>
		/// Called when the bounds of the element have been changed.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected override void OnSizePositionChanged(System.EventArgs e)
		{
			base.OnSizePositionChanged(e);

			if (base.Size.GetUnitType() == MeasurementUnitType.Pixel)
			{
				base.Size = new Size2D(new MeasurementUnit(0.75, MeasurementUnitType.Inches), new MeasurementUnit(1.5, MeasurementUnitType.Inches));
			}

            Point2D point = new Point2D(this.BoundingRectangle.Center.X, this.BoundingRectangle.Center.Y);
            point.X += pTagControlPointOffset.X;
            point.Y += pTagControlPointOffset.Y;
            pTagControlPointLocation = point;
		}


		///------------------------------------------------------------------------
		/// <summary>
		/// Position the pinpoints
		/// </summary>
		private void PositionConnectionPoints()
		{
		}

		//---------------------------------------------------------------------------
		/// <summary>
		/// Each time the component selection changes then the components list has to be updated
		/// for the separations list
		/// </summary>
		/// <returns>the updated separations list</returns>
		public System.Collections.ArrayList UpdateComponentsList()
		{
			bool found = false;
			int pos = -1;

			//note: the ordering of the items in the display should not been altered
			int i = 0;
			int j = 0;

			System.Collections.ArrayList tempList = new System.Collections.ArrayList();
			// insert existing values into a temp list
			for (i = 0; i < separationsList.Count; i++)
			{
				tempList.Add(separationsList[i]);
			}
			// clear the list
			separationsList.Clear();
			// In case there were some components selected before lets load them into the temp list now.
			if (tempList.Count == 0)
			{
				for (i = 0; i < componentsList.Count; i++)
				{
					tempList.Add(new Separation(((ProcessComponent)componentsList[i]).ChemicalFormulaName, ((ProcessComponent)componentsList[i]).State, ((ProcessComponent)componentsList[i]).Component, "0.0", ""));
				}
			}
			// index through the components list to see if the items in this list are in the temp/existing list
			// if there are found in the temp list then insert them into the main separations list
			for (i = 0; i < componentsList.Count; i++)
			{
				found = false;
				pos = 0;
				for (j = 0; j < tempList.Count; j++)
				{
					if (((Separation)tempList[j]).ChemicalFormulaName == ((ProcessComponent)componentsList[i]).ChemicalFormulaName
						&& ((Separation)tempList[j]).State == ((ProcessComponent)componentsList[i]).State)
					{
						found = true;
						break;
					}
					else
					{
						found = false;
					}

				}
				if (found)
				{
					separationsList.Add(tempList[j]);
				}
			}
			// Now compare the components that are not in the existing separations list.
			// These items require a default fractional split to be added to the correct position 
			// in the separations list
			for (i = 0; i < componentsList.Count; i++)
			{
				found = false;
				pos = 0;
				for (j = 0; j < separationsList.Count; j++)
				{
					if (((Separation)separationsList[j]).ChemicalFormulaName == ((ProcessComponent)componentsList[i]).ChemicalFormulaName
						&& ((Separation)separationsList[j]).State == ((ProcessComponent)componentsList[i]).State)
					{
						found = true;
						break;
					}
					else
					{
                        found = false;
                        pos = i;
					}
				}
				// if not in the list then insert and add a default split value
				if (found == false)
				{
					separationsList.Insert(pos, new Separation(((ProcessComponent)componentsList[i]).ChemicalFormulaName, ((ProcessComponent)componentsList[i]).State, ((ProcessComponent)componentsList[i]).Component, "0.0",""));
				}
			}

			return separationsList;
		}

		//---------------------------------------------------------------------------
		protected override void HookConnectionPointsEvents()
		{
			base.HookConnectionPointsEvents();
		}
		//---------------------------------------------------------------------------
		// Handle Getting and Losing Connections
		protected override void OnConnectedToPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
		{
			base.OnConnectedToPlugPoint(connectionPoint, plugPoint);

			// Get Tops stream number
			if (plugPoint != null && connectionPoint.Type == ConnectionPointType.Output && connectionPoint.Name == "Tops")
			{
				if (plugPoint.Owner is ProcessStream)
				{
					topsStream = ((ProcessStream)plugPoint.Owner).ProcessStreamID;
				}
			}
		}
		//---------------------------------------------------------------------------
		protected override void OnDisconnectedFromPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
		{
			base.OnDisconnectedFromPlugPoint(connectionPoint, plugPoint);

            // Lose Tops stream number
			if (plugPoint != null && connectionPoint.Type == ConnectionPointType.Output && connectionPoint.Name == "Tops")
			{
				topsStream = -1;
			}
		}
		//===========================================================================

		#region Object Shallow Cloning Method
		//---------------------------------------------------------------------------
		/// <summary>
		/// part of the Copy As command
		/// </summary>
		/// <param name="shallowCopy"></param>
		/// <param name="resetNontransferableData"></param>
		protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		{
			base.CloneInternals(shallowCopy, resetNontransferableData);

            if (shallowCopy is FlashDrum)
			{

                (shallowCopy as FlashDrum).reactionExtList = (ReactionExtList)this.reactionExtList.Clone();

                (shallowCopy as FlashDrum).Volume = (VolumeAndUnit)this.volume.Clone();

				(shallowCopy as FlashDrum).Temperature = (TemperatureAndUnit)this.temperature.Clone();
				(shallowCopy as FlashDrum).Pressure = (PressureAndUnit)this.pressure.Clone();
                (shallowCopy as FlashDrum).EnergyBalance = this.energyBalance;


				(shallowCopy as FlashDrum).designMode = this.designMode;
				(shallowCopy as FlashDrum).equipmentTag = this.equipmentTag;
				(shallowCopy as FlashDrum).equipmentDescription = this.equipmentDescription;
				(shallowCopy as FlashDrum).ProcessType = this.processType;
				(shallowCopy as FlashDrum).heatTransferDuty = (EnergyRateAndUnit)this.heatTransferDuty.Clone();

				(shallowCopy as FlashDrum).Style = (IxdaLio.CycadDOM.Style)this.Style.Clone();
				(shallowCopy as FlashDrum).equipmentType = this.equipmentType;
				(shallowCopy as FlashDrum).pTagControlPointLocation = this.pTagControlPointLocation;
				(shallowCopy as FlashDrum).pTagControlPointOffset = this.pTagControlPointOffset;

			}
		}
		#endregion
	}
}
#endregion
