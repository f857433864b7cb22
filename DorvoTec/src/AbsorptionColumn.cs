 /*
  * Models an absorption column as a drawing element that also carries process data: reactions,
  * separations, operating conditions, energy balance and equipment data, edited in the property
  * grid. It draws itself either as a vessel outline or as a labelled block, and a movable tag
  * control point keeps the equipment tag at a stored offset from the element centre.
  * OnAddToDiagram, OnSizePositionChanged, MoveElementPointCallback and deserialization all keep
  * that location and offset pair in step. OnAddToDiagram also creates the connection points and
  * seeds one default separation per component; UpdateComponentsList later reconciles the
  * separations with a changed component list. The same data is written to a versioned binary
  * archive, an XML parameter list and a spreadsheet row.
  */
 using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.Serialization;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

namespace DorvoTec
{
    #region Absorption Condenser

    /// <summary>
    /// Registered as a custom element type marked "Deprecated"; the type converter and the element
    /// attributes let the property grid and the element library show it as "Absorption Column".
    /// </summary>
    [CustomElementType("AbsorptionColumn", "Dana", "Deprecated")]
    [Description("Absorption Column")]
    [CycadElementAttribute("Absorption Column")]
    [TypeConverter(typeof(CycadElementTypeConverter))]
    public class AbsorptionColumn :
        Custom2DElement,
        IProcessUnit
        , IDesignPointContainer
        , IReactor
        , IProcessUnitResults
        , IVolume
    {
        #region Constructors

        /// <summary>
        /// 
        /// </summary>
        public AbsorptionColumn()
            : base()
        {
            // Half a typographic point is used as the outline weight for every new column. The
            // archive constructor does not set it, so loaded elements keep whatever weight the
            // base class restores.
            MeasurementUnit mu = new MeasurementUnit(0.5, MeasurementUnitType.TypographicPoint);
            Style.OutlineProperties.Weight = new LineWeight(mu);

            // The design point collection is created only in this constructor. The archive
            // constructor leaves it null, and DeserializeObjectInfo creates it when needed.
            designPoints = new ConnectionPointCollection(this);

            // The design point held in designpt goes into the collection only when the new
            // collection is empty, so the column starts with exactly that one data point.
            if (this.DesignPoints.Count == 0)
            {
                designPoints.Add(designpt);
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        [Description("Constructor.")]
        protected AbsorptionColumn(StructuredDeserializationArchive archive) :
            base(archive)
        {
        }

        /// <summary>
        /// Serializes the object info part for the element.
        /// </summary>
        [Description("Serializes the object info part for the element.")]
        protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
        {
            // The base part is written first so that DeserializeObjectInfo can read it back first.
            // Every value below must then be read back in exactly this order.
            base.SerializeObjectInfo(archive);

            // The version written here is what DeserializeObjectInfo compares against to decide
            // which trailing fields exist. Bumping it requires a matching gate on the read side.
            archive.WriteVersion(2, 0, 0, 4);

            archive.WriteObject(reactionExtList);

            archive.Write(processUnitID);

            // Separations are stored as a count followed by each Separation object. An empty list
            // writes just the count 0.
            archive.Write(separationsList.Count);
            for (int i = 0; i < separationsList.Count; i++)
            {
                archive.WriteObject(separationsList[i]);
            }

            archive.WriteObject(volume);
            archive.WriteObject(temperature);
            archive.WriteObject(pressure);
            // Enums are stored as their int values. Reordering eEnergyBalance, eDesignMode or
            // eVesselMaterialsOfConstruction would change how existing archives load.
            archive.Write((int)energyBalance);
            archive.WriteObject(heatTransferDuty);
            archive.Write(equipmentTag);
            archive.Write(equipmentDescription);
            archive.Write((int)designMode);

            // A null design point collection is written as count 0, so the reader loops zero times
            // and still finds the fields that follow in place.
            if (designPoints == null)
            {
                archive.Write(0);
            }
            else
            {
                archive.Write(designPoints.Count);
                for (int i = 0; i < designPoints.Count; i++)
                {
                    // Each entry is cast to DesignPoint before writing, so the collection is
                    // expected to hold only design points.
                    archive.WriteObject((DesignPoint)designPoints[i]);
                }
            }

            // The current designpt is written again after the list. The reader restores it from
            // this separate slot, not from the list entries.
            archive.WriteObject(designpt);
            // Only the tag location is stored. The offset from the centre is rebuilt from it on
            // load.
            DomSerializationHelper.WritePoint2D(archive, pTagControlPointLocation);
            archive.WriteObject(heatloss);
            archive.Write(numberOf);
            archive.Write((int)materialsOfConstruction);

            // The fields from here on were added in later versions. DeserializeObjectInfo reads
            // each one only when the archive version is new enough.
            archive.Write(drawAsBlock);

            archive.Write(equipmentType);

            archive.Write(active);

            archive.Write(numberOfTheoreticalPlates);
        }

        /// <summary>
        /// Deserializes the object info part for the element.
        /// </summary>
        [Description("Deserializes the object info part for the element.")]
        protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
        {
            // Mirrors SerializeObjectInfo field by field. Any change to the order on one side must
            // be made on the other.
            base.DeserializeObjectInfo(archive);

            // The reader is told the version this code writes and returns the version found in the
            // archive. That value drives all the version gates below.
            int elementVersion = archive.ReadVersion(2, 0, 0, 4);

            if (elementVersion < DottedVersion.BuildVersion(2, 0, 0, 0))
            {
                int count = archive.ReadInt32();

                for (int i = 0; i < count; i++)
                    reactionExtList.ReactionList.Add(archive.ReadObject() as Reaction);
            }
            else
            {
                reactionExtList = archive.ReadObject() as ReactionExtList;
            }

            processUnitID = archive.ReadInt32();

            {
                // Separations are appended to the list created by the field initializer, so a
                // freshly built element ends up with exactly the archived entries.
                int numberOfSeparations = archive.ReadInt32();
                for (int i = 0; i < numberOfSeparations; i++)
                    separationsList.Add(archive.ReadObject() as Separation);
            }

            volume = archive.ReadObject() as VolumeAndUnit;
            temperature = archive.ReadObject() as TemperatureAndUnit;
            pressure = archive.ReadObject() as PressureAndUnit;
            energyBalance = (eEnergyBalance)archive.ReadInt32();
            heatTransferDuty = archive.ReadObject() as EnergyRateAndUnit;
            equipmentTag = archive.ReadString();
            equipmentDescription = archive.ReadString();
            designMode = (eDesignMode)archive.ReadInt32();

            // The stored count says how many design point objects follow. A count of 0 reads none.
            int designPointCount = 0;
            designPointCount = archive.ReadInt32();

            // The archive constructor does not create the collection, so it is created here when
            // missing, owned by this element.
            if (designPoints == null)
            { designPoints = new ConnectionPointCollection(this); }

            if (designPoints != null)
            {
                for (int i = 0; i < designPointCount; i++)
                {
                    // Each design point is read into designpt and added when it is a DesignPoint.
                    // designpt is then overwritten by the separately stored value below.
                    designpt = archive.ReadObject() as DesignPoint;

                    if (designpt != null)
                        designPoints.Add(designpt);
                }
            }

            // This restores the design point written after the list. It may be a different object
            // from any entry just added to DesignPoints.
            designpt = archive.ReadObject() as DesignPoint;
            pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
            // The tag's offset is not written: it is taken back from the place read, from the
            // centre OnSizePositionChanged places it from.
            pTagControlPointOffset = new Point2D(pTagControlPointLocation - BoundingRectangle.Center);

            // heatloss, numberOf and materialsOfConstruction are read with no version gate, so
            // every archive version is expected to contain them.
            heatloss = archive.ReadObject() as EnergyLoss;
            numberOf = archive.ReadInt32();
            materialsOfConstruction = (eVesselMaterialsOfConstruction)archive.ReadInt32();

            if (elementVersion > DottedVersion.BuildVersion(1, 0, 0, 0))
            {
                drawAsBlock = archive.ReadBoolean();
            }

            // equipmentType appears only in archives newer than 1.0.0.1. Older ones keep the empty
            // default.
            if (elementVersion > DottedVersion.BuildVersion(1, 0, 0, 1))
            {
                equipmentType = archive.ReadString();
            }

            if (elementVersion > DottedVersion.BuildVersion(1, 0, 0, 2))
            {
                active = archive.ReadBoolean();
            }

            if (elementVersion > DottedVersion.BuildVersion(2, 0, 0, 3))
            {
                numberOfTheoreticalPlates = archive.ReadString();
            }
        }

        #endregion

        #region From Custom Drawing Elements & Container

        #region Drawing Element Properties

        /// <summary>
        /// Hides the base Text so the grid can show it under Appearance with the flags below. It is
        /// the label DrawShape writes inside the block when DrawAsBlock is on.
        /// </summary>
        [Category("Appearance")]
        [Description("Text description that is drawn when the unit is drawn as a block.")]
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged(true)]
        [MergableProperty(false)]
        [CycadElementAttribute()]
        public new string Text
        {
            get
            {
                return base.Text;
            }

            set
            {
                // Each hiding property setter in this region follows one pattern. When the value
                // really changes, it raises the changing event, stores through base, invalidates
                // to repaint, then raises the changed event; an equal value does nothing.
                if (base.Text != value)
                {
                    RaisePropertyChangingEvent("Text", false);
                    base.Text = value;
                    Invalidate();
                    RaisePropertyChangedEvent("Text", false);
                }
            }
        }

        /// <summary>
        /// Chooses between the two drawings in DrawShape. It is archived, and read back only from
        /// archives newer than 1.0.0.0.
        /// </summary>
        private bool drawAsBlock;

        [Category("Appearance")]
        [Description("Draw the unit as a block. Used when the drawing type is a Block Flow Diagram")]
        [CycadElementAttribute()]
        public bool DrawAsBlock
        {
            get
            {
                return drawAsBlock;
            }

            set
            {
                // Invalidate is called so the next paint switches between block and vessel drawing
                // at once.
                if (drawAsBlock != value)
                {
                    RaisePropertyChangingEvent("DrawAsBlock");
                    drawAsBlock = value;
                    Invalidate();
                    RaisePropertyChangedEvent("DrawAsBlock");
                }
            }
        }

        [Category("Appearance")]
        [Description("Visibility")]
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged(true)]
        [MergableProperty(false)]
        [CycadElement()]
        public new bool Visible
        {
            get
            {
                return base.Visible;
            }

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

        [Category("Appearance")]
        [Description("Style")]
        [CycadElementAttribute()]
        new public Style Style
        {
            get
            {
                return base.Style;
            }

            set
            {
                // Unlike the other setters here, this one compares with the Style property itself
                // rather than base.Style, which returns the same value.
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
        /// Read-only; layer membership is changed through the returned collection rather than by
        /// replacing it.
        /// </summary>
        [Category("Appearance")]
        [Description("Set the layer to which this drawing element belongs.")]
        [CycadElementAttribute()]
        new public ElementLayerCollection Layers
        {
            get
            {
                return base.Layers;
            }
        }

        [Category("Appearance")]
        [Description("Size")]
        [CycadElementAttribute()]
        new public Size2D Size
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

        [Category("Appearance")]
        [Description("Opacity")]
        [CycadElementAttribute()]
        new public float Opacity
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
        /// Gets or sets pinpoint.  Must overload since
        /// XmlSerializer doesn't work with base classes.
        /// </summary>
        [Category("Appearance")]
        [Description("Pinpoint")]
        [CycadElementAttribute()]
        new public ElementPinPoint PinPoint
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
        /// The heat loss object is archived, and XmlProcessUnit writes it into the energy balance
        /// list.
        /// </summary>
        private EnergyLoss heatloss = new EnergyLoss();

        [Category("EnergyBalance")]
        [CycadElementAttribute()]
        public EnergyLoss HeatLoss
        {
            get
            {
                return heatloss;
            }

            set
            {
                // The setter raises change events but does not invalidate, because heat loss is
                // not drawn.
                if (heatloss != value)
                {
                    RaisePropertyChangingEvent("HeatLoss");
                    heatloss = value;
                    RaisePropertyChangedEvent("HeatLoss");
                }
            }
        }

        #endregion

        #region IDesignPointContainer Members

        /// <summary>
        /// The single design point, an output on the east side. The constructor adds it to
        /// DesignPoints, OnAddToDiagram adds it to ConnectionPoints, and deserialization replaces
        /// it with the archived one.
        /// </summary>
        DesignPoint designpt = new DesignPoint(ConnectionPointType.Output, ElementPointPositionType.East, "Design Point");

        [Browsable(false)]
        public DesignPoint DesignPoint
        {
            get
            {
                return designpt;
            }
            // No change events are raised, so replacing the design point is not recorded as a
            // property change.
            set
            {
                if (designpt != value)
                {
                    designpt = value;
                }
            }

        }

        #endregion

        #endregion

        #region Process Unit Data Properties

        private bool active = true;

        [XmlIgnore]
        [Category("Calculation")]
        [Description("Reactions Property Editor: Click on the dotted button to activate the reaction form.")]
        [Hookable(true)]
        [InvalidateOnChanged(true)]
        [MergableProperty(false)]
        [CycadElementAttribute()]
        [Editor(typeof(UIReactionEventEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string Reactions
        {
            // Always returns the fixed label "Reactions". The grid shows it as text, while the
            // editor attribute opens the reaction form that works on ReactionList.
            get { return reactions; }
        }


        string reactions = "Reactions";

        // used for Xml Serilisation
        ArrayList reactionList = new ArrayList();

        [Browsable(false)]
        public ReactionExtList ReactionList
        {
            // Returns reactionExtList as is; the getter returns null only when the field is null.
            get
            {
                if (reactionExtList != null)
                {
                    return reactionExtList;
                }
                else
                {
                    return null;
                }
            }

            set
            {
                // The events are raised only for a different list object. Changes made inside the
                // same list raise nothing here.
                if (reactionExtList != value)
                {
                    RaisePropertyChangingEvent("ReactionList", true);
                    reactionExtList = value;
                    RaisePropertyChangedEvent("ReactionList", true);
                }

            }
        }

        private ReactionExtList reactionExtList = new ReactionExtList();

        /// <summary>
        /// Defaults to the Extent model. It is copied in CloneInternals but not written by
        /// SerializeObjectInfo, so a reloaded column returns to Extent.
        /// </summary>
        private eReactorModel reactorModel = eReactorModel.Extent;

        /// <summary>
        /// Gets or sets the reactor model value.
        /// </summary>
        [Category("Reactions")]
        [Description("Gets or sets the reactor model value.")]
        public eReactorModel ReactorModel
        {
            get { return reactorModel; }
            set
            {
                // Setting the model raises no events and does not repaint.
                if (reactorModel != value)
                {
                    reactorModel = value;
                }
            }
        }

        /// <summary>
        /// The four stream points are created with each column. OnAddToDiagram adds them to
        /// ConnectionPoints only when that collection is still empty, and DrawShape and
        /// PositionConnectionPoints adjust the liquid points' offsets.
        /// </summary>
        IxdaLio.CycadDOM.ConnectionPoint inputGas = new IxdaLio.CycadDOM.ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.West, "Gas In");
        IxdaLio.CycadDOM.ConnectionPoint outputGas = new IxdaLio.CycadDOM.ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.NorthWest, "Gas Out");
        IxdaLio.CycadDOM.ConnectionPoint outputLiquid = new IxdaLio.CycadDOM.ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.South, "Liquid Out");
        IxdaLio.CycadDOM.ConnectionPoint inputLiquid = new IxdaLio.CycadDOM.ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.SouthEast, "Liquid In");

        /// <summary>
        /// Read-only hiding property so the connection points appear in the grid under Process
        /// Unit.
        /// </summary>
        [Category("Process Unit")]
        [Description("Connection points for the connection of input and output streams to the unit")]
        [CycadElementAttribute()]
        new public ConnectionPointCollection ConnectionPoints
        {
            get
            {
                return base.ConnectionPoints;
            }
        }

        #region IProcessUnit Members

        /// <summary>
        /// Defaults to one unit. It is archived and included in clones through the base shallow
        /// copy.
        /// </summary>
        private int numberOf = 1;

        [CycadElementAttribute()]
        [Category("Process Unit")]
        [Description("The number of pieces of equipment that is represented by this symbol.")]
        public int NumberOf
        {
            get { return numberOf; }
            // Unlike most setters, this one raises its events on every assignment, even when the
            // value is unchanged. It does not repaint.
            set
            {
                RaisePropertyChangingEvent("NumberOf", false);
                numberOf = value;
                RaisePropertyChangedEvent("NumberOf", false);
            }
        }

        /// <summary>
        /// Null until the parameterless constructor or DeserializeObjectInfo creates it.
        /// SerializeObjectInfo writes a count of 0 when it is null.
        /// </summary>
        ConnectionPointCollection designPoints;

        [Category("Process Unit")]
        [Description("Data points are for the connection of data amnd measurement connectors for obtaining data for the design blocks.")]
        public ConnectionPointCollection DesignPoints
        {
            get
            {
                return designPoints;
            }

            set
            {
                // Replacing the collection raises no events and does not change the owner of the
                // points inside it.
                if (designPoints != value)
                {
                    designPoints = value;
                }
            }
        }

        /// <summary>
        /// Backing text for the Separations grid row. It stays empty, and the editor attribute
        /// opens the separation form that works on SeparationsList.
        /// </summary>
        private string sepProperty = "";

        [XmlIgnore]
        [Category("Calculation")]
        [Description("Separation factors for each component in feed stream")]
        [Hookable(true)]
        [InvalidateOnChanged(true)]
        [MergableProperty(false)]
        [Editor(typeof(UISeparationEventEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string Separations
        {
            get
            {
                return sepProperty;
            }
        }

        /// <summary>
        /// Holds ProcessComponent objects. OnAddToDiagram and UpdateComponentsList cast each entry
        /// to ProcessComponent, so other types would throw there.
        /// </summary>
        ArrayList componentsList = new ArrayList();

        public ArrayList ComponentsList
        {
            get
            {
                return componentsList;
            }
            // The list is replaced with no events. OnAddToDiagram passes it on to the design point
            // the next time the column is added to a diagram.
            set
            {
                componentsList = value;
            }
        }

        /// <summary>
        /// Holds Separation objects, one per component and phase once seeded. It is archived and
        /// rebuilt in place by UpdateComponentsList.
        /// </summary>
        ArrayList separationsList = new ArrayList();

        [Browsable(false)]
        public ArrayList SeparationsList
        {
            get
            {
                // Returns the field as is, which is null only if a null list was assigned.
                if (separationsList != null)
                {
                    return separationsList;
                }
                else
                {
                    return null;
                }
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

        /// <summary>
        /// Backing text for the Parameters row. Its editor opens the parameter form, and the value
        /// is not archived.
        /// </summary>
        private string parameters = "Parameters";

        [XmlIgnore]
        [Category("Calculation")]
        [Description("Control Property Editor")]
        [Hookable(true)]
        [InvalidateOnChanged(true)]
        [MergableProperty(false)]
        [Editor(typeof(UIParameterEventEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string Parameters
        {
            get
            {
                return parameters;
            }

            set
            {
                parameters = value;
            }
        }

        #endregion

        /// <summary>
        /// Kept as text, not as a number. It is archived, written to XML as "Number Of Theoretical
        /// Trays", and copied in clones.
        /// </summary>
        private string numberOfTheoreticalPlates = "2";

        /// <summary>
        /// Sets the numer of equivalent theoretical or actual plates in the absorber.
        /// </summary>
        [Category("Calculation")]
        [Description("Sets the numer of equivalent theoretical or actual plates in the absorber.")]
        [CycadElementAttribute()]
        public string NETP
        {
            get { return numberOfTheoreticalPlates; }
            set
            {
                // The setter repaints but raises no property events.
                if (numberOfTheoreticalPlates != value)
                {
                    numberOfTheoreticalPlates = value;
                    Invalidate();
                }
            }
        }

        private string equipmentTag = "";

        /// <summary>
        /// Sets the equipment number or tag name.
        /// </summary>
        [Category("Process Unit")]
        [Description("Sets the equipment number or tag name.")]
        [CycadElementAttribute()]
        [Editor(typeof(IxdaLio.CycadDOM.Design.MultilineTextEditor), typeof(UITypeEditor))]
        public string EquipmentTag
        {
            get { return equipmentTag; }
            set
            {
                // A new tag repaints the element. DrawText shows the tag only when it is neither
                // empty nor a single space.
                if (equipmentTag != value)
                {
                    equipmentTag = value;
                    Invalidate();
                }
            }
        }

        private string equipmentDescription = "";

        /// <summary>
        /// Sets the description of the equipment.
        /// </summary>
        [Category("Process Unit")]
        [Description("Sets the description of the equipment.")]
        [CycadElementAttribute()]
        [Editor(typeof(IxdaLio.CycadDOM.Design.MultilineTextEditor), typeof(UITypeEditor))]
        public string EquipmentDescription
        {
            get { return equipmentDescription; }
            set
            {
                // The description is archived and cloned; changing it repaints but raises no
                // events.
                if (equipmentDescription != value)
                {
                    equipmentDescription = value;
                    Invalidate();
                }
            }
        }

        private string equipmentType = "";

        /// <summary>
        /// The type, model or additional name of the equipment.
        /// </summary>
        [Category("Process Unit")]
        [Description("The type, model or additional name of the equipment.")]
        [CycadElementAttribute()]
        [Editor(typeof(IxdaLio.CycadDOM.Design.MultilineTextEditor), typeof(UITypeEditor))]
        public string EquipmentType
        {
            get { return equipmentType; }
            set
            {
                // When still empty, EquipmentList fills it from processType before writing the
                // spreadsheet row.
                if (equipmentType != value)
                {
                    equipmentType = value;
                    Invalidate();
                }
            }
        }

        // For Energy Balance
        private EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit();

        [Category("EnergyBalance")]
        [CycadElementAttribute()]
        public EnergyRateAndUnit HeatTransferDuty
        {
            get
            {
                return heatTransferDuty;
            }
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
        /// The design mode is archived as an int and copied in clones. Setting it raises no events.
        /// </summary>
        private eDesignMode designMode = eDesignMode.Design;

        /// <summary>
        /// Sets the calculation mode.
        /// </summary>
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

        string processType = "";

        /// <summary>
        /// Gets or sets the Process Type.
        /// </summary>
        [Category("Process Unit")]
        [Description("Gets or sets the Process Type.")]
        [CycadElementAttribute()]
        public string ProcessType
        {
            get
            {
                // Get the last part of the Unit name
                string currentUnitType = this.ToString();
                // The getter returns the second dot-separated part of ToString(). For "A.B.C" it
                // returns "B". It also stores the result in processType, which EquipmentList
                // reads.
                string[] currentUnitTypes = new string[] { "", "" };
                currentUnitTypes = currentUnitType.Split(new char[] { '.' });
                processType = currentUnitTypes[1];

                return processType;
            }
            set
            {
                // The set value is kept only until the next get, which recomputes it from
                // ToString().
                if (processType != value)
                {
                    processType = value;
                }
            }
        }

        [Browsable(false)]
        public override string FriendlyTypeName
        {
            // A fixed type name used by the framework for this element.
            get
            {
                return "AbsorptionColumn";
            }
        }

        [Browsable(false)]
        public override string Description
        {
            // A fixed description, independent of EquipmentDescription.
            get
            {
                return "AbsorptionColumn";
            }
        }

        /// <summary>
        /// -1 marks a unit that has no ID assigned yet. The value is archived, and the grid shows
        /// it read-only.
        /// </summary>
        private int processUnitID = -1;

        /// <summary>
        /// ID the the currect unit.
        /// </summary>
        [Description("ID the the currect unit.")]
        [ReadOnly(true)]
        [CycadElementAttribute()]
        [Category("Process Unit")]
        public int ProcessUnitID
        {
            get
            {
                return processUnitID;
            }

            set
            {
                // Changing the ID raises no events and does not repaint.
                if (processUnitID != value)
                {
                    processUnitID = value;
                }
            }
        }

        /// <summary>
        /// Set whether the unit is to be calculated.
        /// </summary>
        /// 
        [Description("Set whether the unit is to be calculated.")]
        [CycadElementAttribute()]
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
                    RaisePropertyChangingEvent("Active");
                    active = value;
                    RaisePropertyChangedEvent("Active");
                }
            }
        }

        /// <summary>
        /// XmlProcessUnit writes both the volume and its liquid part. EquipmentList shows converted
        /// values through VolumeToUnit and VolumeDesignToUnit.
        /// </summary>
        VolumeAndUnit volume = new VolumeAndUnit();

        [Category("Calculation")]
        [Description("Total Volume")]
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged(true)]
        public VolumeAndUnit Volume
        {
            get
            {
                return volume;
            }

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

        /// <summary>
        /// Defaults to mild steel. Stored as an int in the archive, and shown by its enum name in
        /// the spreadsheet.
        /// </summary>
        private eVesselMaterialsOfConstruction materialsOfConstruction = eVesselMaterialsOfConstruction.MildSteel;

        [Category("Vessel")]
        [Description("Vessel materials of construction")]
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged(true)]
        [CycadElementAttribute()]
        public eVesselMaterialsOfConstruction MaterialsOfConstruction
        {
            get
            {
                return materialsOfConstruction;
            }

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
        /// Written with its unit to XML and to the spreadsheet. Clones get their own copy.
        /// </summary>
        TemperatureAndUnit temperature = new TemperatureAndUnit();

        [Category("Operating Conditions")]
        [Description("Operating Temperature")]
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged(true)]
        [CycadElementAttribute()]
        public TemperatureAndUnit Temperature
        {
            get
            {
                return temperature;
            }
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
        /// Written with its unit to XML and to the spreadsheet. Clones get their own copy.
        /// </summary>
        PressureAndUnit pressure = new PressureAndUnit();

        [Category("Operating Conditions")]
        [Description("Operating Pressure")]
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged(true)]
        [CycadElementAttribute()]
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

        /// <summary>
        /// Defaults to isothermal. The enum name appears twice in XmlProcessUnit, in the parameter
        /// list and in the energy balance list.
        /// </summary>
        eEnergyBalance energyBalance = eEnergyBalance.Isothermal;

        [Category("EnergyBalance")]
        [Description("Heat loss mode")]
        [CycadElementAttribute()]
        public eEnergyBalance EnergyBalance
        {
            get
            {
                return energyBalance;
            }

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

        #endregion

        #region Physical Placement 

        /// <summary>
        /// Read-only in the grid. The tag is moved by dragging the yellow control point, which goes
        /// through MoveElementPointCallback.
        /// </summary>
        [ReadOnly(true)]
        [Category("Process Unit")]
        [Description("Position of the TagControlPoint")]
        [InvalidateOnChanged(true)]
        public Point2D EquipmentTagControlPoint
        {
            get
            {
                return pTagControlPointLocation;
            }

            set
            {
                // Point2D values are compared with != before assignment, so setting the current
                // location again raises nothing.
                Point2D fromLocation = value;

                if (pTagControlPointLocation != fromLocation)
                {
                    RaisePropertyChangingEvent("pTagControlPoint");
                    // The size and position events around the assignment tell the framework that
                    // the element's geometry changed.
                    RaiseSizePositionChangingEvent();
                    pTagControlPointLocation = fromLocation;
                    RaiseSizePositionChangedEvent();
                    RaisePropertyChangedEvent("pTagControlPoint");
                }
            }
        }

        /// <summary>
        /// The tag point is created once and added to the base list. On later rebuilds the field is
        /// already set, so the same point is added again.
        /// </summary>
        protected override ControlPointCollection BuildControlPoints()
        {
            ControlPointCollection baseList = base.BuildControlPoints();

            // The control point starts at an empty location. Its real position always comes from
            // GetElementPointLocationCallback.
            if (pTagControlPoint == null)
            {
                pTagControlPoint = new ControlPoint(ElementPointPositionType.OriginLocator, Point2DExtended.Empty);
                pTagControlPoint.FillColor = Color.Yellow;
            }
            baseList.Add(pTagControlPoint);

            return baseList;
        }

        public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
        {
            // Only the tag point is served by this class's callbacks; all other points defer to
            // the base element.
            if (elementPoint == pTagControlPoint)
            {
                return true;
            }
            else
            {
                return base.GetElementPointCallbackSupported(elementPoint);
            }
        }

        public override Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
        {
            if (elementPoint == pTagControlPoint)
            {
                // Returns the stored world location of the tag, which the other handlers keep
                // equal to the centre plus the offset.
                return pTagControlPointLocation;
            }
            else
            {
                return base.GetElementPointLocationCallback(elementPoint);
            }
        }

        public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset)
        {
            // Every point may move by the full requested offset, and the offset is never adjusted.
            return true;
        }

        public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
        {
            // Moves of other points are ignored here; this method only moves the tag.
            if (elementPoint == pTagControlPoint)
            {
                Point2D TagControl = this.EquipmentTagControlPoint;
                TagControl.Offset((Point2D)offset);
                // The offset from the centre is recomputed before the location is set, so a later
                // recompute of centre plus offset lands on the dragged spot. For example, centre
                // (1, 1), tag at (1, 2) and a drag of (0.5, 0) give a tag at (1.5, 2) and an
                // offset of (0.5, 1).
                pTagControlPointOffset.X = TagControl.X - base.BoundingRectangle.Center.X;
                pTagControlPointOffset.Y = TagControl.Y - base.BoundingRectangle.Center.Y;
                this.EquipmentTagControlPoint = TagControl;
            }
        }

        /// <summary>
        /// The world position of the equipment tag. DrawText centres the tag text on it.
        /// </summary>
        private Point2D pTagControlPointLocation = new Point2D(0.5, 0.5, MeasurementUnitType.Meter);
        /// <summary>
        /// Created lazily in BuildControlPoints and compared by reference in the callbacks.
        /// </summary>
        private ControlPoint pTagControlPoint;
        /// <summary>
        /// The offset of the tag from the element centre. An all-zero value means not yet placed,
        /// and OnAddToDiagram then applies the default below the body.
        /// </summary>
        private Point2D pTagControlPointOffset = new Point2D();

        #endregion

        #region From IProcessUnitResults

        /// <summary>
        /// Writes the unit parameters and energy balance to the xml node.
        /// </summary>
        public void XmlProcessUnit(XmlNode node, XmlDocument doc)
        {
            // Elements are created through node.OwnerDocument, so node must belong to a document.
            // An XmlDocument passed as node has no owner document.
            XmlElement parameterList = node.OwnerDocument.CreateElement("ParameterList");
            CycadXml xml = new CycadXml();
            xml.AppendXmlParameterNode((XmlNode)parameterList, "Temperature", temperature.Temperature, temperature.Unit);
            xml.AppendXmlParameterNode((XmlNode)parameterList, "Pressure", pressure.Pressure, pressure.Unit);
            // The volume entry uses the utility form because it also carries the liquid volume.
            xml.AppendXmlParameterUtilNode(parameterList, "Volume", Volume.Volume, Volume.Unit, Volume.VolumeLiquid);
            xml.AppendXmlParameterNode((XmlNode)parameterList, "Energy Balance", energyBalance.ToString(), "");
            xml.AppendXmlParameterNode((XmlNode)parameterList, "Number Of Theoretical Trays", numberOfTheoreticalPlates, "");
            // The reactions are written into the same parameter list, after the operating data.
            reactionExtList.XmlWriteReactions(parameterList);

            // The energy balance list is nested inside the parameter list, and both are attached
            // to node only after they are complete.
            XmlElement energyBalanceList = parameterList.OwnerDocument.CreateElement("EnergyBalanceList");
            xml.AppendXmlParameterNode((XmlNode)energyBalanceList, "Energy Balance", energyBalance.ToString(), "");
            xml.AppendXmlParameterNode((XmlNode)energyBalanceList, "Heat Duty", heatTransferDuty.EnergyRate, heatTransferDuty.Unit);
            EnergyLoss energyLoss = new EnergyLoss();
            // A fresh EnergyLoss instance writes the values of this column's heatloss into the
            // list.
            energyLoss.XmlHeatLoss(heatloss, energyBalanceList);
            parameterList.AppendChild(energyBalanceList);
            node.AppendChild(parameterList);
        }

        /// <summary>
        /// Convert the unit mass from the current Process Stream unit to the required units.
        /// </summary>
        /// <returns></returns>
        double MassToUnit()
        {
            // The conversion is delegated to a new helper, which reads its data from this unit.
            MassAndEnergyFlowsProcessUnit A = new MassAndEnergyFlowsProcessUnit();
            return A.MassToUnit(this);
        }

        /// <summary>
        /// Convert the unit mass from the current process stream unit to the user interface units.
        /// </summary>
        /// <returns></returns>
        double MassFromUnit()
        {
            // Same delegation as MassToUnit, in the opposite direction.
            MassAndEnergyFlowsProcessUnit A = new MassAndEnergyFlowsProcessUnit();
            return A.MassFromUnit(this);
        }

        /// <summary>
        /// Converts the volume from the operating to the required units.
        /// </summary>
        string VolumeToUnit()
        {
            MassAndEnergyFlowsProcessUnit M = new MassAndEnergyFlowsProcessUnit();
            int floatDecimalFormat = 2;
            // With two decimals the format string is "{0:f2}", so 3.14159 is written as "3.14".
            string stringFormat = "{0:f" + floatDecimalFormat.ToString() + "}";
            double volume = M.VolumeToUnit(this);
            string unit = M.ProcessStreamVolumeUnits();
            // The result is the number, a comma and a space, then the volume unit of the process
            // stream.
            return string.Format(stringFormat, volume) + ", " + unit;
        }

        /// <summary>
        /// Convert the volume from the operating to the required design units.
        /// </summary>
        string VolumeDesignToUnit()
        {
            MassAndEnergyFlowsProcessUnit M = new MassAndEnergyFlowsProcessUnit();
            int floatDecimalFormat = 2;
            string stringFormat = "{0:f" + floatDecimalFormat.ToString() + "}";
            // Same format as VolumeToUnit, but the helper's design volume conversion is used.
            double volume = M.VolumeDesignToUnit(this);
            string unit = M.ProcessStreamVolumeUnits();
            return string.Format(stringFormat, volume) + ", " + unit;
        }

        /// <summary>
        /// To create a spreadsheet report
        /// </summary>
        /// <param name="row">Start row on import worksheet</param>
        /// <param name="col">Start column on import worksheet</param>
        /// <param name="shv">Import worksheet pointer used for spread output</param>
        public int EquipmentList(int row, int col, SheetView shv)
        {
            // The row and column are copied so the caller's values are not changed. Writing starts
            // one column to the right of col.
            int stdCol = col;
            int stdRow = row;
            stdCol += 1;

            // Column 1
            // Equipment type
            if (equipmentType == "") { equipmentType = processType; }
            shv.Cells[stdRow, stdCol].Text = equipmentType;
            stdCol = stdCol + 1;
            // One column is skipped here. With col = 0 the type lands in column 1, the temperature
            // in column 3 and the heat duty in column 11.
            stdCol = stdCol + 1;
            shv.Cells[stdRow, stdCol].Text = Temperature.Temperature.ToString() + ", " + Temperature.Unit;
            stdCol = stdCol + 1;
            shv.Cells[stdRow, stdCol].Text = Pressure.Pressure.ToString() + ", " + Pressure.Unit ;
            stdCol = stdCol + 1;
            shv.Cells[stdRow, stdCol].Text = VolumeToUnit();
            stdCol = stdCol + 1;
            shv.Cells[stdRow, stdCol].Text = VolumeDesignToUnit();
            stdCol = stdCol + 1;
            shv.Cells[stdRow, stdCol].Text = materialsOfConstruction.ToString();
            double m = 0, n = 0;
            // One number cell type with four decimals is shared by the three mass cells.
            NumberCellType n1 = new NumberCellType();
            n1.DecimalPlaces = 4;
            stdCol = stdCol + 1;
            // m keeps the value converted to the required unit and n keeps the value converted to
            // the display unit. The third mass cell shows n − m; for example, 12.5 and 10.0 give
            // 2.5.
            m = MassToUnit();
            shv.Cells[stdRow, stdCol].Value = MassToUnit();
            shv.Cells[stdRow, stdCol].CellType = n1;
            stdCol = stdCol + 1;
            n = MassFromUnit();
            shv.Cells[stdRow, stdCol].Value = n;
            shv.Cells[stdRow, stdCol].CellType = n1;
            stdCol = stdCol + 1;
            shv.Cells[stdRow, stdCol].Value = n - m;
            shv.Cells[stdRow, stdCol].CellType = n1;
            stdCol = stdCol + 1;
            shv.Cells[stdRow, stdCol].Text = heatTransferDuty.EnergyRate.ToString() + " " + heatTransferDuty.Unit;
            // The row is returned unchanged, because the whole report fits on that one row.
            return stdRow;

        }

        /// <summary>
        /// Process design criteria report; this unit adds no rows.
        /// </summary>
        public int ProcessDesignCriteria(int Row, SheetView pdc)
        {
            // Moves the caller's row on by one even though nothing is written. For example, 5
            // returns 6.
            return Row + 1;
        }

        #endregion

        #region Overridden Methods

        protected override void DrawShape(IRenderEngine engine)
        {
            // The block form fills and outlines the bounding rectangle, then writes Text at its
            // centre at zero rotation.
            if (this.DrawAsBlock)
            {
                Rendering.FillGeometryPrimitive(engine, this.BoundingRectangle);
                Rendering.DrawGeometryPrimitive(engine, this.BoundingRectangle);

                IRenderGraphics g = engine.Graphics;
                // The angle is zero, so the rotation queued below leaves the text upright. The
                // transform still goes through the saved and restored graphics state.
                Angle angle = new Angle(0.0, AngleUnitType.Degree);

                // Go ahead and save rotated state so we can restore to this state when done
                IRenderGraphicsState savedState = g.SaveState();

                TransformOperationQueue queue = new TransformOperationQueue();

                // get text block for element
                TextBlock textblock = new ParagraphText(this.Text, Rectangle2D.Empty);

                Point2D rotationCenter = new Point2D();

                // The text block is always created just above, so this branch always runs.
                if (textblock != null)
                {
                    // now determine point where text and it's bounding rectangle will be drawn

                    // get bounding rect of text
                    IxdaLio.CycadDOM.Geometry2D.Size2D bounds = Rendering.MeasureString(engine, textblock.Text);

                    // calc new text bounding rect
                    IxdaLio.CycadDOM.Geometry2D.Rectangle2D rect = new IxdaLio.CycadDOM.Geometry2D.Rectangle2D(
                                                            this.BoundingRectangle.Center.X - (bounds.Width / 2.0),
                                                            this.BoundingRectangle.Center.Y - (bounds.Height / 2.0),
                                                             bounds.Width, bounds.Height);

                    // set bounding rect
                    textblock.BoundingRectangle = this.BoundingRectangle;

                    // set text point adjusted to center of rectangle
                    rotationCenter = textblock.BoundingRectangle.Center;

                    queue.Enqueue(new IxdaLio.CycadDOM.Geometry2D.TransformRotate(angle, rotationCenter));
                    g.Transform = queue.GetCompositeMatrix(g.UnitType);

                    // Get Transformed Rectangle of Text
                    Point2D newCenter = new Point2D();
                    newCenter.X = textblock.BoundingRectangle.Center.X;
                    newCenter.Y = textblock.BoundingRectangle.Center.Y;
                    // The centre is run through the element's transform, and a rectangle the size
                    // of the element is rebuilt around the result.
                    newCenter = GetTransformedPoint(newCenter);
                    rect = new IxdaLio.CycadDOM.Geometry2D.Rectangle2D(
                        newCenter.X - (this.BoundingRectangle.Width / 2),
                        newCenter.Y - (this.BoundingRectangle.Height / 2),
                        this.BoundingRectangle.Width,
                        this.BoundingRectangle.Height);
                    //
                    // Previously we would use the centralized logic contained in Element.GetTransformedRectangle(rect)
                    // to calculate this rectangle, but recent changes broke the required logic.
                    // 

                    // set text bounding rect
                    textblock.BoundingRectangle = rect;

                    // convert from world to page coords
                    CoordinateConverter.WorldToPage(this, textblock).RenderFill(g);
                }

                // Restore state so the rest of the element will be drawn properly
                g.RestoreState(savedState);
            }
            else
            {

                MeasurementUnit width, height;

                //calc width and height
                width = (this.BoundingRectangle.Right - this.BoundingRectangle.Left) / 2.0;
                height = (this.BoundingRectangle.Bottom - this.BoundingRectangle.Top) / 10.0;

                // calc upper left
                Point2D nw = new Point2D();
                nw.Y = this.BoundingRectangle.Top;
                nw.X = this.BoundingRectangle.Left;

                // calc upper right
                Point2D ne = new Point2D();
                ne.Y = this.BoundingRectangle.Top;
                ne.X = this.BoundingRectangle.Right;

                // calc lower left
                Point2D sw = new Point2D();
                sw.Y = this.BoundingRectangle.Bottom;
                sw.X = this.BoundingRectangle.Left;

                // calc lower right
                Point2D se = new Point2D();
                se.Y = this.BoundingRectangle.Bottom;
                se.X = this.BoundingRectangle.Right;

                // draw main distillation body
                Rectangle2D mainBody = new Rectangle2D(nw.X, nw.Y,
                                                        ne.X - nw.X, (sw.Y - nw.Y));
                // Top Lid
                Rectangle2D topLid = new Rectangle2D(nw.X, nw.Y,
                                                        ne.X - nw.X, height);
                // Bottom Lid
                Rectangle2D bottomLid = new Rectangle2D(sw.X, sw.Y - height,
                                                        ne.X - nw.X, height);

                // draw left and right halfs lids
                Point2D nrwOne = new Point2D();
                Point2D nrwTwo = new Point2D();

                Polyspline p = new Polyspline();

                // Each arc is built on one lid strip. The left and right lines join them into a
                // closed outline, which is filled and then stroked.
                Arc arc = new Arc(topLid, 180.0f, 180.0f);
                nrwOne.X = ne.X;
                nrwOne.Y = ne.Y + height;
                nrwTwo.X = se.X;
                nrwTwo.Y = se.Y - height;
                Line topLidRightLine = new Line(nrwOne, nrwTwo);

                // The left line ends half a lid height below the top. CloseFigure then joins it
                // back to the start of the top arc.
                Arc arcTwo = new Arc(bottomLid, 0.0f, 180.0f);
                nrwOne.X = nw.X; 
                nrwOne.Y = sw.Y - height;
                nrwTwo.X = nw.X;
                nrwTwo.Y = nw.Y + (height /2);
                Line topLidLeftLine = new Line(nrwOne, nrwTwo);

                // Draw bottom lid lines
                nrwOne.X = nw.X;
                nrwOne.Y = nw.Y + height;
                nrwTwo.X = ne.X;
                nrwTwo.Y = ne.Y + height;
                Line topRightLine = new Line(nrwOne, nrwTwo);

                nrwOne.X = ne.X;
                nrwOne.Y = ne.Y + height;
                nrwTwo.X = se.X;
                nrwTwo.Y = se.Y - height;
                Line rightBottomLine = new Line(nrwOne, nrwTwo);

                nrwOne.X = se.X;
                nrwOne.Y = se.Y - height;
                nrwTwo.X = sw.X;
                nrwTwo.Y = sw.Y - height;
                Line bottomLeftLine = new Line(nrwOne, nrwTwo);

                nrwOne.X = sw.X;
                nrwOne.Y = sw.Y - height;
                nrwTwo.X = nw.X;
                nrwTwo.Y = nw.Y + height;
                Line leftTopLine = new Line(nrwOne, nrwTwo);

                p.AddToTail(arc);
                p.AddToTail(topLidRightLine);
                p.AddToTail(arcTwo);
                p.AddToTail(topLidLeftLine);

                // The figure is closed before fill and stroke so the fill covers the whole vessel
                // outline.
                p.CloseFigure(engine);
                Rendering.FillGeometryPrimitive(engine, p);
                Rendering.DrawGeometryPrimitive(engine, p);

                // draw internal lines
                nrwOne.X = nw.X;
                nrwOne.Y = nw.Y + height;
                nrwTwo.X = ne.X;
                nrwTwo.Y = ne.Y + height;
                Rendering.DrawLine(engine, nrwOne, nrwTwo);

                nrwOne.X = ne.X;
                nrwOne.Y = ne.Y + height;
                nrwTwo.X = se.X;
                nrwTwo.Y = se.Y - height;
                Rendering.DrawLine(engine, nrwOne, nrwTwo);

                nrwOne.X = se.X;
                nrwOne.Y = se.Y - height;
                nrwTwo.X = sw.X;
                nrwTwo.Y = sw.Y - height;
                Rendering.DrawLine(engine, nrwOne, nrwTwo);

                nrwOne.X = sw.X;
                nrwOne.Y = sw.Y - height;
                nrwTwo.X = nw.X;
                nrwTwo.Y = nw.Y + height;
                Rendering.DrawLine(engine, nrwOne, nrwTwo);

                // Draw Charge In
                Point2D charge = new Point2D();
                charge.Y = this.BoundingRectangle.Bottom;
                charge.X = (this.BoundingRectangle.Right - this.BoundingRectangle.Left) / 2.0 + (this.BoundingRectangle.Left);

                // Draw Charge Out
                Point2D chargeOut = new Point2D();
                chargeOut.Y = this.BoundingRectangle.Top;
                chargeOut.X = (this.BoundingRectangle.Right - this.BoundingRectangle.Left) / 2.0 + (this.BoundingRectangle.Left);

                // Draw Equipment Tag
                if (equipmentTag != "")
                {
                    Point2D rect = new Point2D();
                    rect.Y = this.BoundingRectangle.Bottom;
                    rect.X = (this.BoundingRectangle.Left + this.BoundingRectangle.Right) / 2.0;

                    MeasurementUnit measWidth;
                    measWidth = (this.BoundingRectangle.Right - this.BoundingRectangle.Left) * 5;

                    Rectangle2D tagRect = new Rectangle2D(rect.X - measWidth, this.BoundingRectangle.Bottom + width, measWidth * 2, width * 2);

                    TextBlock t = new ParagraphText(this.equipmentTag, tagRect);
                    Rectangle2D rectTag = t.MinBoundingRectangle;

                    if (rectTag.Height > t.BoundingRectangle.Height)
                    {
                        t = new ParagraphText(this.equipmentTag, new Rectangle2D(rect.X - measWidth, this.BoundingRectangle.Bottom + width, measWidth * 2, rectTag.Height));
                    }

                    Rectangle2D bounds = new Rectangle2D(t.X, t.Y, rectTag.Width, rectTag.Height);
                }

                // Draw Liquid Ports
                Point2D p1 = new Point2D();
                // On every vessel repaint the liquid inlet offset is set to (0, height) and the
                // liquid outlet offset to (0, −height), overriding the values from
                // PositionConnectionPoints.
                p1.X = new MeasurementUnit(0, MeasurementUnitType.Meter);
                p1.Y = height;
                Point2DExtended offset = new Point2DExtended(p1);
                // The null checks leave a missing point unchanged.
                if (inputLiquid != null)
                {
                    inputLiquid.Offset = offset;

                }

                p1.Y = -height;
                offset = new Point2DExtended(p1);
                if (outputLiquid != null)
                {
                    outputLiquid.Offset = offset;
                }
            }
        }

        /// <summary>
        /// The base text drawing is replaced entirely. Only the equipment tag is drawn, and only
        /// when it is neither empty nor a single space.
        /// </summary>
        protected override void DrawText(IRenderEngine engine)
        {
            // Only call Rotating Text if Tag exists
            if (equipmentTag != "" && equipmentTag != " ")
            {
                RotateTag(engine);
            }
        }

        private void RotateTag(IRenderEngine engine)
        {
            // The style and font are disposed at the end of the using blocks, after drawing is
            // done.
            using (Style tagStyle = new Style())
            {
                tagStyle.TextProperties.VerticalAlignment = VerticalAlignment.Top;
                tagStyle.TextProperties.HorizontalAlignment = StringAlignment.Near;
                tagStyle.OutlineProperties.Weight = IxdaLio.CycadDOM.LineWeight.Thin;

                // The tag uses the name, size and style of the element's own text font, with top
                // and near alignment.
                using (Font font = new Font(this.Style.TextProperties.Font.Name, this.Style.TextProperties.Font.Size, this.Style.TextProperties.Font.Style))
                {
                    tagStyle.TextProperties.Font = font;

                    // The style is applied to the graphics before the state is saved, and the tag
                    // text and outline are drawn with it.
                    engine.Graphics.SetStyle(tagStyle);

                    IRenderGraphics g = engine.Graphics;
                    TextBlock	currentText = new ParagraphText("", Rectangle2D.Empty);

                    //  create text blocks from text
                    currentText.Text = equipmentTag;

                    // get bounding rect of text
                    IxdaLio.CycadDOM.Geometry2D.Size2D bounds = Rendering.MeasureString(engine, equipmentTag);

                    // calc new text bounding rect
                    currentText.BoundingRectangle = new IxdaLio.CycadDOM.Geometry2D.Rectangle2D(
                                                            this.EquipmentTagControlPoint .X- (bounds.Width / 2.0),
                                                             this.EquipmentTagControlPoint.Y - (bounds.Height / 2.0),
                                                             bounds.Width, bounds.Height);

                    Angle angle = new Angle(0.0, AngleUnitType.Degree);

                    // Go ahead and save rotated state so we can restore to this state when done
                    IRenderGraphicsState savedState = g.SaveState();

                    TransformOperationQueue queue = new TransformOperationQueue();

                    Point2D rotationCenter = new Point2D();

                    if (currentText != null)
                    {
                        // The rotation centre is converted to page coordinates because the
                        // graphics transform works in page space.
                        rotationCenter = CoordinateConverter.WorldToPage(this, currentText.BoundingRectangle.Center);
                    }

                    if (currentText == null)
                    {
                        return;
                    }

                    queue.Enqueue(new IxdaLio.CycadDOM.Geometry2D.TransformRotate(angle, rotationCenter));
                    // With a zero angle the composite matrix leaves the text in place.
                    g.Transform = queue.GetCompositeMatrix(g.UnitType);
                    // The box outline is drawn half a typographic point thick.
                    g.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.5, MeasurementUnitType.TypographicPoint));
                    // convert from world to page coords
                    CoordinateConverter.WorldToPage(this, currentText).RenderFill(g);

                    // convert from world to page coords
                    CoordinateConverter.WorldToPage(this, currentText.BoundingRectangle).RenderOutline(g);

                    // Restore state so the rest of the element will be drawn properly
                    g.RestoreState(savedState);
                }
            }
        }


        #endregion

        #region Overridden Methods

        /// <summary>
        /// Process streams may not glue to a connection point described as "Data Point - Output".
        /// Routing connectors may glue only to such points. All other pairs go to the base rules.
        /// </summary>
        public override bool CanGlue(ElementPoint plugPoint, ElementPoint connectionPoint)
        {
            if (plugPoint.Owner.Description == "ProcessStream" && connectionPoint.Description == "Data Point - Output")
            {
                return false;
            }

            if (plugPoint.Owner.Description == "Routing connector" && connectionPoint.Description != "Data Point - Output")
            {
                return false;
            }

            return base.CanGlue(plugPoint, connectionPoint);

        }

        public override bool CanEditText()
        {
            // Always false, so the element text cannot be edited in place. It is set through the
            // Text property instead.
            return false;
        }

        #endregion

        #region Overriden Events

        protected override void OnAddToDiagram(Document document)
        {
            base.OnAddToDiagram(document);

            // The points are added only when the collection is empty, so adding the column to a
            // diagram again does not create duplicates.
            if (ConnectionPoints.Count == 0)
            {
                ConnectionPoints.Add(inputLiquid);
                ConnectionPoints.Add(outputLiquid);
                ConnectionPoints.Add(inputGas);
                ConnectionPoints.Add(outputGas);
                ConnectionPoints.Add(designpt);
            }

            // The tag location is rebuilt as the centre plus the offset, so a tag already placed
            // keeps its position relative to the body.
            Point2D CenteerLocation = this.BoundingRectangle.Center;
            // A tag not yet placed goes three quarters of the body height below the centre. For a
            // 2.5 m column that is 1.875 m below the centre.
            if (pTagControlPointOffset == new Point2D())
                pTagControlPointOffset.Y = this.BoundingRectangle.Height / 2 * 1.5;
            CenteerLocation.Offset(pTagControlPointOffset);
            pTagControlPointLocation = CenteerLocation;

            // Transfer Components to Design Block's Components Collection
            designpt.ComponentsList = componentsList;

            // Need to get to the Unit Operation name
            if (separationsList.Count == 0)
            {
                for (int i = 0; i < componentsList.Count; i++)
                {
                    // One default separation with factor "0.0" is added per component, only
                    // when no separations exist yet.
                    separationsList.Add(new Separation(((ProcessComponent)componentsList[i]).ChemicalFormulaName, ((ProcessComponent)componentsList[i]).State, ((ProcessComponent)componentsList[i]).Component, "0.0", ""));
                }
            }

            // Connection point offsets are set only after the points exist and the element has its
            // bounds.
            PositionConnectionPoints();
        }

        protected override void OnSizePositionChanged(System.EventArgs e)
        {
            base.OnSizePositionChanged(e);

            // A size still in pixels (not sized yet) is replaced by the 0.5 × 2.5 inch default. Setting base.Size skips
            // this class's change events.
            if (Size.GetUnitType() == MeasurementUnitType.Pixel)
                base.Size = new Size2D(new MeasurementUnit(0.5, MeasurementUnitType.Inch), new MeasurementUnit(2.5, MeasurementUnitType.Inch));

            // Move Tag Point
            Point2D p = new Point2D(base.BoundingRectangle.Center.X, base.BoundingRectangle.Center.Y);
            p.X = p.X + pTagControlPointOffset.X;
            p.Y = p.Y + pTagControlPointOffset.Y;
            pTagControlPointLocation = p;
        }

        private void PositionConnectionPoints()
        {
            // The lid height is a tenth of the body height and the half width is half the body
            // width, as in DrawShape.
            MeasurementUnit height = new MeasurementUnit();
            height = (this.BoundingRectangle.Bottom - this.BoundingRectangle.Top) / 10.0;
            MeasurementUnit width = new MeasurementUnit();
            width = (this.BoundingRectangle.Right - this.BoundingRectangle.Left) / 2.0;

            Point2D p1 = new Point2D();
            // p1 is reused, so the outlet's Y builds on the inlet's. For a 0.5 × 2.5 inch body the
            // inlet gets 0.125 inch and the outlet 0.125 − 0.125 = 0. DrawShape later overwrites
            // both.
            p1.Y = p1.Y + (width / 2.0);
            p1.X = new MeasurementUnit(0, MeasurementUnitType.Meter);
            Point2DExtended offset = new Point2DExtended(p1);
            inputLiquid.Offset = offset;

            p1.X = new MeasurementUnit(0, MeasurementUnitType.Meter);
            p1.Y = p1.Y - (height / 2.0);
            offset = new Point2DExtended(p1);
            outputLiquid.Offset = offset;
        }

        #region Stream and Unit Connections
        protected override void OnConnectedToPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
        {
            base.OnConnectedToPlugPoint(connectionPoint, plugPoint);

            // Only the point names "Charge In" and "Charge Out" get the special colouring. For
            // those, the connected stream's outline turns MediumOrchid, and a ProcessStream also
            // gets the matching description.
            if (plugPoint != null)
            {
                if (connectionPoint.Name == "Charge In")
                {
                    plugPoint.Owner.Style.OutlineProperties.Color = Color.MediumOrchid;
                    if (plugPoint.Owner is ProcessStream) { ((ProcessStream)plugPoint.Owner).ProcessStreamDescription = "Charge In"; }
                }
                if (connectionPoint.Name == "Charge Out")
                {
                    plugPoint.Owner.Style.OutlineProperties.Color = Color.MediumOrchid;
                    if (plugPoint.Owner is ProcessStream) { ((ProcessStream)plugPoint.Owner).ProcessStreamDescription = "Charge Out"; }
                }
            }
        }

        protected override void OnDisconnectedFromPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
        {
            base.OnDisconnectedFromPlugPoint(connectionPoint, plugPoint);
            // Every disconnected owner's outline is reset to black, whichever point it left.
            plugPoint.Owner.Style.OutlineProperties.Color = Color.Black;

            // Only streams leaving the charge points have their description cleared back to empty.
            if (connectionPoint.Name == "Charge In" || connectionPoint.Name == "Charge Out")
            {
                if (plugPoint.Owner is ProcessStream) { ((ProcessStream)plugPoint.Owner).ProcessStreamDescription = ""; }
            }
        }

        #endregion

        #region Secondary Methods

        /// <summary>
        /// If the input stream has changed then update the components lsit according to changes in the drawing and
        /// add to the separation.
        /// </summary>
        /// <returns></returns>
        public ArrayList UpdateComponentsList()
        {
            // The separations are rebuilt to follow componentsList. Entries matching a component
            // by formula name and state are kept in component order, and every component without a
            // match gets a new "0.0" entry.
            bool found = false;
            int pos = -1;

            int i = 0, j = 0;
            ArrayList Temp = new ArrayList();

            // The old entries are copied aside so the live list can be cleared and refilled in
            // place. Callers holding the list see the result.
            for (i = 0; i < separationsList.Count; i++)
            {
                Temp.Add(separationsList[i]);
            }

            separationsList.Clear();

            // With no separations at all, a default "0.0" entry is made for each component. The
            // first pass below then keeps all of them.
            if (Temp.Count == 0)
            {
                for (i = 0; i < componentsList.Count; i++)
                {
                    Temp.Add(new Separation(((ProcessComponent)componentsList[i]).ChemicalFormulaName, ((ProcessComponent)componentsList[i]).State, ((ProcessComponent)componentsList[i]).Component, "0.0", ""));
                }
            }

            for (i = 0; i < componentsList.Count; i++)
            {
                found = false;
                pos = 0;
                // The first Temp entry with the same formula name and state is used. j stays on
                // that entry because of the break.
                for (j = 0; j < Temp.Count; j++)
                {
                    if (((Separation)Temp[j]).ChemicalFormulaName == ((ProcessComponent)componentsList[i]).ChemicalFormulaName && ((Separation)Temp[j]).State == ((ProcessComponent)componentsList[i]).State)
                    {
                        found = true;
                        break;
                    }
                    else
                    {
                        found = false;
                    }
                }
                if (found == true)
                {
                    // A component with no match adds nothing in this pass. Old entries that match
                    // no component are dropped.
                    separationsList.Add(Temp[j]);
                }
            }

            // The second pass inserts a default for each component still unmatched. For components
            // A, B, C and separations [B], the first pass gives [B], then A is inserted at 0 to
            // give [A, B], and C at 2 to give [A, B, C].
            for (i = 0; i < componentsList.Count; i++)
            {
                found = false;
                pos = 0;

                for (j = 0; j < separationsList.Count; j++)
                {
                    if (((Separation)separationsList[j]).ChemicalFormulaName == ((ProcessComponent)componentsList[i]).ChemicalFormulaName && ((Separation)separationsList[j]).State == ((ProcessComponent)componentsList[i]).State)
                    {
                        found = true;
                        break;
                    }
                    else
                    {
                        found = false;
                        // pos becomes the component's index when at least one entry was compared.
                        // With an empty list the loop does not run, and pos stays 0.
                        pos = i;
                    }
                }

                if (found == false)
                {
                    separationsList.Insert(pos, new Separation(((ProcessComponent)componentsList[i]).ChemicalFormulaName, ((ProcessComponent)componentsList[i]).State, ((ProcessComponent)componentsList[i]).Component, "0.0", ""));
                }
            }

            // Returns the same list object as SeparationsList, now reordered.
            return separationsList;
        }

        #endregion

        #endregion

        protected override void HookConnectionPointsEvents()
        {
            // Adds nothing to the base behaviour.
            base.HookConnectionPointsEvents();
        }

        /// <summary>
        /// The reaction list, volume, temperature, pressure, heat duty and style are cloned. All
        /// other copied fields are assigned directly.
        /// </summary>
        protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
        {
            base.CloneInternals(shallowCopy, resetNontransferableData);

            // When the copy is of another type, only the base internals are copied.
            if (!(shallowCopy is AbsorptionColumn))
                return;
            (shallowCopy as AbsorptionColumn).reactionExtList = (ReactionExtList)this.reactionExtList.Clone();
            (shallowCopy as AbsorptionColumn).Volume = (VolumeAndUnit)this.Volume.Clone();
            (shallowCopy as AbsorptionColumn).Temperature = (TemperatureAndUnit)this.Temperature.Clone();
            (shallowCopy as AbsorptionColumn).Pressure = (PressureAndUnit)this.Pressure.Clone();
            (shallowCopy as AbsorptionColumn).reactorModel = this.reactorModel;
            (shallowCopy as AbsorptionColumn).designMode = this.designMode;
            (shallowCopy as AbsorptionColumn).equipmentTag = this.equipmentTag;
            (shallowCopy as AbsorptionColumn).equipmentDescription = this.equipmentDescription;
            (shallowCopy as AbsorptionColumn).ProcessType = this.processType;
            (shallowCopy as AbsorptionColumn).heatTransferDuty = (EnergyRateAndUnit)this.heatTransferDuty.Clone();
            (shallowCopy as AbsorptionColumn).Style = (Style)this.Style.Clone();
            (shallowCopy as AbsorptionColumn).pTagControlPointLocation = this.pTagControlPointLocation;
            (shallowCopy as AbsorptionColumn).pTagControlPointOffset = this.pTagControlPointOffset;
            (shallowCopy as AbsorptionColumn).equipmentType = this.equipmentType;
            (shallowCopy as AbsorptionColumn).numberOfTheoreticalPlates = this.numberOfTheoreticalPlates;
        }

    }

    #endregion

}
