/*
 * Defines a thickener process unit for a process flow diagram: a 2D drawing element that holds
 * design and operating values, draws itself as a tank symbol or a labelled block, and exports its
 * data. A new element gets one design point. When it is added to a diagram it gets its stream
 * connection points and a movable yellow tag handle, kept as a location plus an offset from the
 * element centre. SerializeObjectInfo and DeserializeObjectInfo must write and read the same
 * values in the same order, and the reader uses version checks for older archives. XmlProcessUnit,
 * EquipmentList and ProcessDesignCriteria copy the values into XML and spreadsheet reports.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Xml;
using System.Collections;
using System.Security.Permissions;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Design;
using IxdaLio.Serialization;


namespace DorvoTec
{
    /// <summary>
    /// The Serializable attribute, the archive constructor and the
    /// SerializeObjectInfo/DeserializeObjectInfo pair let the element be stored in drawings; the
    /// type converter attribute binds it to CycadElementTypeConverter for property display.
    /// </summary>
    [Serializable()]
    [CustomElementTypeAttribute("Thickener", "Jordan", "Deprecated")]
    [Description("Thickener")]
    [CycadElement("Process Unit")]
    [System.ComponentModel.TypeConverter(typeof(CycadElementTypeConverter))]

    public class Thickener : Custom2DElement, IProcessUnit, IReactor, IDesignPointContainer, IProcessUnitResults, IVolume, IEvaporationRate
       
    {
        /// <summary>
        /// When true, DrawShape paints a filled rectangle with Text centred in it instead of the
        /// thickener symbol; the flag is saved and copied by CloneInternals.
        /// </summary>
        bool drawAsBlock = false;
        /// <summary>
        /// Backs UndoableProperty only; this class neither serializes nor clones it.
        /// </summary>
        string undoableProperty;

        // Extended class for capturing a single reaction
        Reaction reactionSingle;
        //Extended class containing a collection of reactions
        bool active = true;
        /// <summary>
        /// Fixed label returned by the Reactions property; no code in this class assigns it after
        /// initialization.
        /// </summary>
        string reactions = "Reactions";

        ArrayList reactionList = new ArrayList();
        ReactionExtList reactionExtList = new ReactionExtList();

        /// <summary>
        /// OnAddToDiagram hands this same ArrayList instance to designpt.ComponentsList, so changes
        /// made through either reference are seen by both.
        /// </summary>
        ArrayList componentsList = new ArrayList();

        /// <summary>
        /// Backs SelectedList; not serialized by this class.
        /// </summary>
        ArrayList selectedList = new ArrayList();

        PowerAndUnit motorPower = new PowerAndUnit();
        VolumeAndUnit volume = new VolumeAndUnit();      
        TemperatureAndUnit temperature = new TemperatureAndUnit();
        PressureAndUnit pressure = new PressureAndUnit();
        /// <summary>
        /// Enum values like this one are narrowed to Int16 in the archive; see SerializeObjectInfo.
        /// </summary>
        eEnergyBalance energyBalance = eEnergyBalance.Isothermal;
        EvaporationRateAndUnit evaporationRate = new EvaporationRateAndUnit();
        eReactorModel reactorModel = eReactorModel.Extent;
        EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit();
        EnergyRateAndUnit heatLoss = new EnergyRateAndUnit();

        eVesselMaterialsOfConstruction materialsOfConstruction = eVesselMaterialsOfConstruction.MildSteel;
        eThickenerModel thickenerModel = eThickenerModel.SolidLiquid;
        /// <summary>
        /// Underflow percent solids, exposed as UnderflowPercentSolids and exported to XML and to
        /// the design criteria sheet.
        /// </summary>
        ValueAndPercentage pcSolids = new ValueAndPercentage();
        EnergyLoss heatloss = new EnergyLoss();

        //connection points
        ConnectionPoint input1 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.Left, "Inlet");
        /// <summary>
        /// The stream points are added to ConnectionPoints only in OnAddToDiagram, and only when
        /// that collection is empty. input1 above and input4 below share the name "Inlet" but sit
        /// on different sides.
        /// </summary>
        ConnectionPoint input2 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.Bottom, "Wash Water");
        ConnectionPoint input3 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.Top, "Flocculant");
        ConnectionPoint input4 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.Top, "Inlet");

        /// <summary>
        /// output2, the underflow, is the only output that PositionConnectionPoints leaves at its
        /// constructed placement on the right side.
        /// </summary>
        ConnectionPoint output1 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.Top, "Overflow");
        ConnectionPoint output2 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.Right, "Underflow");
        ConnectionPoint output3 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.Top, "Evaporation");
        /// <summary>
        /// The design point belongs to two collections. The constructor adds it to designPoints,
        /// and OnAddToDiagram adds it to ConnectionPoints after the seven stream points.
        /// </summary>
        DesignPoint designpt = new DesignPoint(ConnectionPointType.Input, ElementPointPositionType.Center, "Design Point");

        // ProcessUnitID uniquely identifies the symbol in the diagram.
        // EquipmentTag is blank by default and can be set by the user.
        int processUnitID = -1;
        /// <summary>
        /// Filled by the ProcessType getter from ToString(). XmlProcessUnit and the reports see an
        /// updated value only after that getter has run or the setter has been used.
        /// </summary>
        string processType = "";
        string equipmentTag = "";
        string equipmentDescription = "";
        string equipmentType = "";
        /// <summary>
        /// Zero means no wash water; ProcessDesignCriteria omits the wash water row in that case.
        /// </summary>
        double washWaterRatio;
        /// <summary>
        /// ProcessDesignCriteria reports this value with the unit ppm.
        /// </summary>
        double suspendedSolids;
        double flocculantDose;
        eDesignMode designMode = eDesignMode.Design;

        /// <summary>
        /// Stays null after the archive constructor until DeserializeObjectInfo reads a nonzero
        /// count; the default constructor creates it.
        /// </summary>
        ConnectionPointCollection designPoints;
        /// <summary>
        /// Default tag location of (0.5, 0.5) m. OnAddToDiagram recomputes it for a new element,
        /// and DeserializeObjectInfo replaces it with the stored one.
        /// </summary>
        Point2D pTagControlPointLocation = new Point2D(0.50, 0.50, MeasurementUnitType.Meter);
        /// <summary>
        /// Count of equipment items for this symbol. It defaults to 1 and is read back only from
        /// archives newer than 1.0.0.3.
        /// </summary>
        int numberOf = 1;
        /// <summary>
        /// Created once by BuildControlPoints. The element point callbacks compare against it by
        /// reference to tell the tag handle apart from base handles.
        /// </summary>
        ControlPoint pTagControlPoint;
        /// <summary>
        /// Tag position relative to the bounding rectangle centre. An all-zero offset makes
        /// OnAddToDiagram place the tag below the centre.
        /// </summary>
        Point2D pTagControlPointOffset = new Point2D();
        /// <summary>
        /// Set only by DeserializeObjectInfo; it tells OnAddToDiagram to keep the stored tag
        /// location and derive the offset from it.
        /// </summary>
        bool tagLocationLoaded = false;
        /// <summary>
        /// Gives a new element a 0.75 pt outline and a design point collection owned by this
        /// element. The check on DesignPoints reads the collection just created, so on this path it
        /// is empty and designpt is added.
        /// </summary>
        public Thickener()
            : base()
            
        {
            MeasurementUnit lineWidth = new MeasurementUnit(0.75, MeasurementUnitType.Point);
            this.Style.OutlineProperties.Weight = new LineWeight(lineWidth);

            designPoints = new ConnectionPointCollection(this);
            if (this.DesignPoints.Count == 0)
            {
                designPoints.Add(designpt);
            }
        }
        /// <summary>
        /// Used when loading from an archive. Field initializers still run before this constructor,
        /// so connection points, value objects and defaults exist. designPoints stays null until
        /// DeserializeObjectInfo creates it.
        /// </summary>
        [Description("Constructor.")]
        protected Thickener(StructuredDeserializationArchive archive)
            : base(archive)
        {

        }

        /// <summary>
        /// Writes the element after the base data, and the order of writes is the format.
        /// DeserializeObjectInfo reads the same values in the same order, so any change must be
        /// made in both. Enums are narrowed to Int16 and widened to Int32, so only enum values in
        /// the Int16 range survive a round trip.
        /// </summary>
        [Description("Serializes the object info part for the element.")]
        protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
        {
            base.SerializeObjectInfo(archive);

            // DeserializeObjectInfo compares against this version to decide which trailing values
            // exist.
            archive.WriteVersion(2, 0, 0, 7);

            // Write Reactions

            archive.WriteObject(reactionExtList);
            // Write Dimensions

            archive.WriteObject(volume);
            archive.WriteObject(motorPower);
            archive.WriteObject(temperature);
            archive.WriteObject(pressure);
            archive.Write((Int32)(Int16)energyBalance);
            archive.Write((Int32)(Int16)reactorModel);
            archive.Write((Int32)(Int16)designMode);
            archive.Write(processUnitID);
            archive.Write(equipmentTag);
            archive.Write(equipmentDescription);
            archive.Write(processType);
            archive.WriteObject(heatTransferDuty);
            archive.WriteObject(evaporationRate);
            archive.Write((Int32)(Int16)materialsOfConstruction);

            // A null collection is written as a count of zero, which the reader treats as no
            // design points.
            if (designPoints == null)
            {
                archive.Write((Int32)0);
            }

            // Write Design Points
            else
            {
                // Each design point is written as an object after the count. The single designpt
                // is written again on its own after the loop, and the reader assigns that separate
                // copy to designpt.
                archive.Write(designPoints.Count);
                for (int i = 0; i < designPoints.Count; i++)
                {
                    archive.WriteObject((DesignPoint)designPoints[i]);
                }
            }

            archive.WriteObject(designpt);

            // The tag location uses the helper's Point2D format rather than WriteObject, so the
            // reader must use DomSerializationHelper.ReadPoint2D.
            DomSerializationHelper.WritePoint2D(archive, this.pTagControlPointLocation);
            archive.WriteObject(pcSolids);
            archive.Write(washWaterRatio);
            archive.Write((Int32)(Int16)thickenerModel);
            archive.Write(suspendedSolids);
            archive.Write(flocculantDose);
            archive.WriteObject(heatloss);
            archive.Write(numberOf);
            archive.Write(drawAsBlock);
            archive.Write(equipmentType);
            archive.Write(active);


        }

        /// <summary>
        /// Reads the values in the order SerializeObjectInfo writes them. Values added in later
        /// versions are read only when the archive version is high enough, so older drawings keep
        /// field defaults for the values they lack.
        /// </summary>
        [Description("Deserializes the object info part for the element.")]
        protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
        {
            base.DeserializeObjectInfo(archive);
            
            // readVersion is an integer. The comparisons below build matching integers with
            // DottedVersion.BuildVersion.
            int readVersion = archive.ReadVersion(2, 0, 0, 7);
            // Backwards compatibility              
            if (readVersion < DottedVersion.BuildVersion(2, 0, 0, 0))
            {
                int reactionCount = archive.ReadInt32();
                for (int i = 0; i < reactionCount; i++)
                {
                    this.reactionExtList.ReactionList.Add(archive.ReadObject() as Reaction);
                }
            }
            else
            {
                reactionExtList = archive.ReadObject() as ReactionExtList;
            }
            volume = archive.ReadObject() as VolumeAndUnit;
            motorPower = archive.ReadObject() as PowerAndUnit;
            temperature = archive.ReadObject() as TemperatureAndUnit;
            pressure = archive.ReadObject() as PressureAndUnit;
            // Enums were stored as Int16 values widened to Int32, so each value is narrowed back
            // before the enum cast.
            energyBalance = (eEnergyBalance)(Int16)archive.ReadInt32();
            reactorModel = (eReactorModel)(Int16)archive.ReadInt32();
            designMode = (eDesignMode)(Int16)archive.ReadInt32();            
            processUnitID = archive.ReadInt32();
            equipmentTag = archive.ReadString();
            equipmentDescription = archive.ReadString();
            processType = archive.ReadString();
            heatTransferDuty = archive.ReadObject() as EnergyRateAndUnit;
            evaporationRate = archive.ReadObject() as EvaporationRateAndUnit;

            materialsOfConstruction = (eVesselMaterialsOfConstruction)(Int16)archive.ReadInt32();

            // The count decides how many design point objects follow. A count of zero reads none
            // and leaves a null collection null.
            Int32 designPointsLength = 0;
            designPointsLength = archive.ReadInt32();

            if ((designPoints == null) && (designPointsLength > 0))
            {
                 designPoints = new ConnectionPointCollection(this);
            }

            if (designPoints != null)
            {
                // Points read here are appended to the collection. designpt doubles as the loop
                // variable, so after the loop it names the last listed point until the next read
                // replaces it.
                for (int cpCtr = 0; cpCtr < designPointsLength; cpCtr++)
                {
                    designpt = archive.ReadObject() as DesignPoint;

                    if (designPoints != null)
                    {
                        designPoints.Add(designpt);
                    }
                }
            }

            // The separately written design point becomes designpt. It is read whether or not the
            // loop ran.
            designpt = archive.ReadObject() as DesignPoint;

            pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
            // Marks the tag location as loaded, so OnAddToDiagram keeps it instead of computing a
            // default.
            tagLocationLoaded = true;
            // An opened drawing is not added to the diagram again, so the offset is taken back here.
            pTagControlPointOffset = new Point2D(pTagControlPointLocation - this.BoundingRectangle.Center);
            pcSolids = archive.ReadObject() as ValueAndPercentage;
            washWaterRatio = archive.ReadDouble();
            thickenerModel = (eThickenerModel)(Int16)archive.ReadInt32();

            if (readVersion > DottedVersion.BuildVersion(1, 0, 0, 0))
            {
                suspendedSolids = archive.ReadDouble();
                flocculantDose = archive.ReadDouble();
            }
            // Only this exact version stored heat loss as an energy rate. It goes into heatLoss,
            // which nothing else in this class saves or exports.
            if (readVersion == DottedVersion.BuildVersion(1, 0, 0, 2))
            {
                heatLoss = archive.ReadObject() as EnergyRateAndUnit;
            }
            if(readVersion > DottedVersion.BuildVersion(1, 0, 0, 2))
            {
                this.heatloss = archive.ReadObject() as EnergyLoss;
            }
            if (readVersion > DottedVersion.BuildVersion(1, 0, 0, 3))
            {
                numberOf = archive.ReadInt32();
            }
            if (readVersion > DottedVersion.BuildVersion(1, 0, 0, 4))
            {
                drawAsBlock = archive.ReadBoolean();
            }
            if (readVersion > DottedVersion.BuildVersion(1, 0, 0, 5))
            {
                equipmentType = archive.ReadString();
            }
            if (readVersion > DottedVersion.BuildVersion(1, 0, 0, 6))
            {
                active = archive.ReadBoolean();
            }
            
        }

        /// <summary>
        /// Fills a copy made by the base clone and returns early when the copy is not a Thickener.
        /// Value objects are cloned. Enums, numbers, strings and the tag location and offset are
        /// assigned directly. Members set through their properties raise change events on the copy;
        /// members set through fields raise none.
        /// </summary>
        protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
        {
            base.CloneInternals(shallowCopy, resetNontransferableData);

            if (!(shallowCopy is Thickener))
            {
                return;
            }

            (shallowCopy as Thickener).reactionExtList = (ReactionExtList)this.reactionExtList.Clone();
            (shallowCopy as Thickener).Volume = (VolumeAndUnit)this.Volume.Clone();
            (shallowCopy as Thickener).MotorPower = (PowerAndUnit)this.MotorPower.Clone();
            (shallowCopy as Thickener).Temperature = (TemperatureAndUnit)this.Temperature.Clone();
            (shallowCopy as Thickener).Pressure = (PressureAndUnit)this.Pressure.Clone();
            (shallowCopy as Thickener).EnergyBalance = this.energyBalance;
            (shallowCopy as Thickener).reactorModel = this.reactorModel;
            (shallowCopy as Thickener).designMode = this.designMode;
            (shallowCopy as Thickener).equipmentTag = this.equipmentTag;
            (shallowCopy as Thickener).equipmentDescription = this.equipmentDescription;
            (shallowCopy as Thickener).ProcessType = this.processType;
            (shallowCopy as Thickener).heatTransferDuty = (EnergyRateAndUnit)this.heatTransferDuty.Clone();
            (shallowCopy as Thickener).Style = (IxdaLio.CycadDOM.Style)this.Style.Clone();
            (shallowCopy as Thickener).pcSolids = (ValueAndPercentage)this.pcSolids.Clone();
            (shallowCopy as Thickener).washWaterRatio = washWaterRatio;
            (shallowCopy as Thickener).thickenerModel = thickenerModel;
            (shallowCopy as Thickener).suspendedSolids = suspendedSolids;
            (shallowCopy as Thickener).flocculantDose = flocculantDose;
            (shallowCopy as Thickener).EquipmentType = equipmentType;
            (shallowCopy as Thickener).HeatLoss = (EnergyLoss)this.heatloss.Clone();
            (shallowCopy as Thickener).NumberOf = this.numberOf;

            (shallowCopy as Thickener).DrawAsBlock = this.drawAsBlock;

            (shallowCopy as Thickener).pTagControlPointLocation = this.pTagControlPointLocation;
            (shallowCopy as Thickener).pTagControlPointOffset = this.pTagControlPointOffset;

        }

        /// <summary>
        /// Fixed type name, hidden from the property grid.
        /// </summary>
        [Browsable(false)]
        public override string FriendlyTypeName
        {
            get
            {
                return "Thickener";
            }
        }

        /// <summary>
        /// Fixed description, hidden from the property grid.
        /// </summary>
        [Browsable(false)]
        public override string Description
        {
            get
            {
                return "Thickener";
            }
        }

        /// <summary>
        /// Re-declared with new to attach grid and recording attributes. Because it hides base.Text
        /// rather than overriding it, code that sets Text through a base-typed reference skips the
        /// events and invalidation here. The setter does nothing for an unchanged value; otherwise
        /// it raises the changing event, stores the value, redraws and raises the changed event, a
        /// pattern the other appearance properties repeat.
        /// </summary>
        [Category("Appearance")]
        [Description("Text description that is drawn when the unit is drawn as a block.")]
        [Hookable]
        [Recordable]
        [InvalidateOnChanged(true)]
        [MergableProperty(false)]
        [CycadElement()]
        public new string Text
        {
            get
            {
                return base.Text;
            }

            set
            {
                if (this.Text != value)
                {
                    this.RaisePropertyChangingEvent("Text");
                    base.Text = value;
                    this.Invalidate();
                    this.RaisePropertyChangedEvent("Text");
                }
            }
        }

        /// <summary>
        /// Switches DrawShape between the symbol and the block. Invalidate runs between the events
        /// so the element is redrawn in the new form.
        /// </summary>
        [Category("Appearance")]
        [Description("Draw the unit as a block. Used when the drawing type is a Block Flow Diagram")]
        [CycadElement()]
        public bool DrawAsBlock
        {
            get
            {
                return drawAsBlock;
            }
            set
            {
                if (this.drawAsBlock != value)
                {
                    this.RaisePropertyChangingEvent("DrawAsBlock");

                    this.drawAsBlock = value;
                    Invalidate();

                    this.RaisePropertyChangedEvent("DrawAsBlock");
                }
            }
        }

        /// <summary>
        /// Raises change events for the value but does not call Invalidate itself.
        /// </summary>
        [InvalidateOnChanged(true)]
        [Category("Custom Properties")]
        [Description("Gets or sets the NonUndoableProperty's value.")]
        public string UndoableProperty
        {
            get
            {
                return this.undoableProperty;
            }

            set
            {
                if (this.undoableProperty != value)
                {
                    this.RaisePropertyChangingEvent("UndoableProperty");

                    this.undoableProperty = value;

                    this.RaisePropertyChangedEvent("UndoableProperty");
                }
            }
        }

        /// <summary>
        /// Same hiding pattern as Text: the events and the redraw happen only when the property is
        /// set through a Thickener reference.
        /// </summary>
        [Category("Appearance")]
        [Description("Visibility")]
        [Hookable]
        [Recordable]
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
                if (this.Visible != value)
                {
                    this.RaisePropertyChangingEvent("Visible");

                    base.Visible = value;
                    this.Invalidate();

                    this.RaisePropertyChangedEvent("Visible");
                }
            }
        }

        /// <summary>
        /// Uses the event overloads with a true flag, unlike Text and Visible. CloneInternals
        /// assigns a cloned Style through this setter.
        /// </summary>
        [Category("Appearance")]
        [Description("Style")]
        [CycadElement()]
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
                    base.RaisePropertyChangingEvent("Style", true);

                    base.Style = value;
                    this.Invalidate();

                    base.RaisePropertyChangedEvent("Style", true);
                }
            }
        }

        /// <summary>
        /// Get-only re-declaration that exposes base.Layers with grid attributes.
        /// </summary>
        [Category("Appearance")]
        [Description("Set the layer to which this drawing element belongs.")]
        [CycadElement()]
        public new ElementLayerCollection Layers
        {
            get
            {
                return base.Layers;
            }
        }

        [Category("Appearance")]
        [Description("Size")]
        [CycadElement()]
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
                    this.RaisePropertyChangingEvent("Size");
                    base.Size = value;
                    this.Invalidate();

                    this.RaisePropertyChangedEvent("Size");
                }
            }
        }

        [Category("Appearance")]
        [Description("Opacity")]
        [CycadElement()]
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
                    this.RaisePropertyChangingEvent("Opacity");
                    base.Opacity = value;
                    this.Invalidate();
                    this.RaisePropertyChangedEvent("Opacity");
                }
            }
        }

        /// <summary>
        /// Compares against base.PinPoint and raises events named "Pinpoint" with a lower-case p,
        /// which listeners keyed on names must match.
        /// </summary>
        [Category("Appearance")]
        [Description("Pinpoint")]
        [CycadElement()]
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
                    this.RaisePropertyChangingEvent("Pinpoint");

                    base.PinPoint = value;
                    this.Invalidate();
                    this.RaisePropertyChangedEvent("Pinpoint");
                }
            }
        }

        /// <summary>
        /// Get-only view of the base collection; OnAddToDiagram fills it when it is empty.
        /// </summary>
        [CycadElement]
        [Description("Sets the values for the Connection Points.")]
        [Category("Process Unit")]
        [InvalidateOnChanged(true)]
        public new ConnectionPointCollection ConnectionPoints
        {
            get
            {
                return base.ConnectionPoints;
            }
        }

        #region Member's properties
        /// <summary>
        /// The number of pieces of equipment that is represented by this symbol.
        /// </summary>
        [CycadElement()]
        [Category("Process Unit")]
        [Description("The number of pieces of equipment that is represented by this symbol.")]
        public int NumberOf
        {
            get
            {
                return this.numberOf;
            }
            // Has no equality check, so every assignment raises both events, even with an
            // unchanged value. CloneInternals sets it through here.
            set
            {
                this.RaisePropertyChangingEvent("NumberOf");
                this.numberOf = value;
                this.RaisePropertyChangedEvent("NumberOf");
            }
        }

        /// <summary>
        /// Swaps the design point reference without events. It does not touch designPoints or
        /// ConnectionPoints, which may still hold the earlier point.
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
                if (this.designpt != value)
                {
                    this.designpt = value;
                }
            }
        }

        /// <summary>
        /// Replaces the whole collection without events. SerializeObjectInfo writes whatever
        /// collection is set here, or a zero count if it is null.
        /// </summary>
        [Category("Process Unit")]
        public ConnectionPointCollection DesignPoints
        {
            get
            {
                return this.designPoints;
            }
            set
            {
                if (this.designPoints != value)
                {
                    this.designPoints = value;
                }
            }
        }

        /// <summary>
        /// The EnergyLoss that SerializeObjectInfo writes, CloneInternals clones and XmlProcessUnit
        /// exports under EnergyBalanceList.
        /// </summary>
        [Category("EnergyBalance")]
        [CycadElement()]
        public EnergyLoss HeatLoss
        {
            get
            {
                return heatloss;
            }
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
        /// Plain swap without events. The design point keeps the list it was given in
        /// OnAddToDiagram until the element is added to a diagram again.
        /// </summary>
        [Category("Process Unit")]
        [Browsable(false)]
        public ArrayList ComponentsList
        {
            get
            {
                return componentsList;
            }
            set
            {
                componentsList = value;
            }
        }

        /// <summary>
        /// The getter yields the stored list, or null when none is stored. Change events use the
        /// name "Selected".
        /// </summary>
        [Browsable(false)]
        public ArrayList SelectedList
        {
            get
            {
                if (selectedList != null)
                {
                    return selectedList;
                }
                return null;
            }
            set
            {
                if (selectedList != value)
                {
                    this.RaisePropertyChangingEvent("Selected", true);
                    selectedList = value;
                    this.RaisePropertyChangedEvent("Selected", true);
                }
            }
        }

        /// <summary>
        /// Raises events named "Solids". XmlProcessUnit and the design criteria sheet write its
        /// Percentage and Unit.
        /// </summary>
        [Category("Calculation")]
        [Description("The percentage solids in the thickener underflow.")]
        [CycadElement()]
        public ValueAndPercentage UnderflowPercentSolids
        {
            get
            {
                return pcSolids;
            }

            set
            {
                if (pcSolids != value)
                {
                    RaisePropertyChangingEvent("Solids");
                    pcSolids = value;
                    RaisePropertyChangedEvent("Solids");
                }
            }
        }
        /// <summary>
        /// Raises events named "Wash". A value of 0 hides the wash water row in
        /// ProcessDesignCriteria.
        /// </summary>
        [Category("Calculation")]
        [Description("The ratio of wash water to feed.")]
        [CycadElement()]
        public double WashWaterRatio
        {
            get
            {
                return this.washWaterRatio;
            }
            set
            {
                if (this.washWaterRatio != value)
                {
                    this.RaisePropertyChangingEvent("Wash");
                    this.washWaterRatio = value;
                    this.RaisePropertyChangedEvent("Wash");
                }
            }
        }

        /// <summary>
        /// Raises events named "Suspended Solids". The design criteria sheet labels it as solids in
        /// the overflow.
        /// </summary>
        [Category("Calculation")]
        [Description("The suspended solids in the filtrate in parts per million.")]
        [CycadElement()]
        public double SuspendedSolids
        {
            get
            {
                return this.suspendedSolids;
            }
            set
            {
                if (this.suspendedSolids != value)
                {
                    this.RaisePropertyChangingEvent("Suspended Solids");
                    this.suspendedSolids = value;
                    this.RaisePropertyChangedEvent("Suspended Solids");
                }
            }
        }

        /// <summary>
        /// Raises events named "Flocculant Dose". It is read back only from archives newer than
        /// 1.0.0.0.
        /// </summary>
        [Category("Calculation")]
        [Description("The amount of flocculant added as a percentage of the solids.")]
        public double FlocculantDose
        {
            get
            {
                return this.flocculantDose;
            }
            set
            {
                if (this.flocculantDose != value)
                {
                    this.RaisePropertyChangingEvent("Flocculant Dose");
                    this.flocculantDose = value;
                    this.RaisePropertyChangedEvent("Flocculant Dose");
                }
            }
        }
        /// <summary>
        /// Raises events named "Model" and is stored as Int16 in the archive.
        /// </summary>
        [Category("Calculation")]
        [Description("Choose the model type for the calculation of the thickener.")]
        [CycadElement()]
        public eThickenerModel ThickenerModel
        {
            get
            {
                return thickenerModel;
            }
            set
            {
                if (thickenerModel != value)
                {
                    RaisePropertyChangingEvent("Model");
                    thickenerModel = value;
                    RaisePropertyChangedEvent("Model");
                }
            }
        }
        [Description("Set whether the unit is to be calculated.")]
        [CycadElement()]
        [Category("Calculation")]
        public bool Active
        {
            get
            {
                return this.active;
            }
            set
            {
                if (this.active != value)
                {
                    this.RaisePropertyChangingEvent("Active");
                    this.active = value;
                    this.RaisePropertyChangedEvent("Active");
                }
            }
        }
        /// <summary>
        /// Read-only in the property grid but settable from code, with no events. It starts at -1
        /// and is saved with the element; CloneInternals does not set it.
        /// </summary>
        [Category("Process Unit")]
        [ReadOnly(true)]
        [Description("The ProcessUnitID value, which is set automatically")]
        [CycadElement()]
        public int ProcessUnitID
        {
            get { return this.processUnitID; }
            set
            {
                if (this.processUnitID != value)
                {
                    this.processUnitID = value;
                }
            }
        }
        [Category("Process Unit")]
        [Description("Gets or sets the Process Type.")]
        [CycadElement()]
        public string ProcessType
        {
            // Returns the text after the first dot of ToString(). For example,
            // "DorvoTec.Thickener" gives "Thickener". The result also overwrites the
            // stored processType, so a value assigned through the setter is replaced on the next
            // read. ToString() must contain at least one dot, or cc[1] does not exist.
            get
            {

                string ss = this.ToString();
                string[] cc = new string[] { "", "" };
                cc = ss.Split(new char[] { '.' });
                processType = cc[1];

                return processType;
            }
            set
            {
                if (this.processType != value)
                {
                    this.processType = value;
                }
            }
        }

        /// <summary>
        /// Changing the tag redraws the element but raises no property events. DrawText draws the
        /// tag only when it is neither empty nor a single space.
        /// </summary>
        [Category("Process Unit")]
        [Description("The equipment number or tag.")]
        [CycadElement()]
        [Editor(typeof(MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string EquipmentTag
        {
            get
            {
                return this.equipmentTag;
            }
            set
            {
                if (this.equipmentTag != value)
                {
                    this.equipmentTag = value;
                    Invalidate();
                }
            }
        }

        [Category("Process Unit")]
        [Description("A description of the equipment.")]
        [CycadElement()]
        [Editor(typeof(MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string EquipmentDescription
        {
            get
            {
                return this.equipmentDescription;
            }
            set
            {
                if (this.equipmentDescription != value)
                {
                    this.equipmentDescription = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// EquipmentList and ProcessDesignCriteria copy processType into this field when it is
        /// empty, so after a report run it holds the process type.
        /// </summary>
        [Category("Process Unit")]
        [Description("The type, model or additional name of the equipment.")]
        [CycadElement()]
        [Editor(typeof(MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string EquipmentType
        {
            get
            {
                return this.equipmentType;
            }
            set
            {
                if (this.equipmentType != value)
                {
                    this.equipmentType = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Plain field swap without events or redraw; stored as Int16 in the archive.
        /// </summary>
        [Category("Reactions")]
        [Description("The type of reactor model to be used.")]
        public eReactorModel ReactorModel
        {
            get
            {
                return this.reactorModel;
            }

            set
            {
                if (this.reactorModel != value)
                {
                    this.reactorModel = value;
                }
            }
        }
        /// <summary>
        /// Setting it raises property events named "pTagControlPoint" wrapped around the size and
        /// position events. MoveElementPointCallback updates the offset before setting this, so the
        /// offset and the location agree.
        /// </summary>
        [ReadOnly(true)]
        [Category("Process Unit")]
        [Description("Position of the TagControlPoint")]
        public Point2D EquipmentTagControlPoint
        {
            get
            {
                return this.pTagControlPointLocation;
            }
            set
            {
                Point2D newValueCPLocation = value;
                if (this.pTagControlPointLocation != newValueCPLocation)
                {
                    RaisePropertyChangingEvent("pTagControlPoint");
                    RaiseSizePositionChangingEvent();
                    this.pTagControlPointLocation = newValueCPLocation;
                    RaiseSizePositionChangedEvent();
                    RaisePropertyChangedEvent("pTagControlPoint");
                }
            }
        }

        #endregion

        #region IElementPointClients implementation

        /// <summary>
        /// The yellow tag handle is created only once. Later rebuilds add the same handle to
        /// the base points rather than a second tag handle.
        /// </summary>
        protected override ControlPointCollection BuildControlPoints()
        {
            ControlPointCollection controlPoints = base.BuildControlPoints();
            if (this.pTagControlPoint == null)
            {
                this.pTagControlPoint = new ControlPoint(ElementPointPositionType.Centroid, Point2DExtended.Empty);
                this.pTagControlPoint.FillColor = Color.Yellow;
            }
            controlPoints.Add(pTagControlPoint);
            return controlPoints;
        }

        /// <summary>
        /// Claims callback handling only for the tag handle, matched by reference; all other points
        /// are left to the base.
        /// </summary>
        public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
        {
            if (elementPoint == this.pTagControlPoint)
            {
                return true;
            }
            else
            {
                return base.GetElementPointCallbackSupported(elementPoint);
            }
        }

        /// <summary>
        /// The tag handle is placed at the stored tag location rather than from the bounding
        /// rectangle; other points use the base location.
        /// </summary>
        public override Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
        {
            Point2D centroid = new Point2D(this.BoundingRectangle.Left, this.BoundingRectangle.Bottom);
            if (elementPoint == this.pTagControlPoint)
            {
                return this.pTagControlPointLocation;
            }
            else
            {
                return base.GetElementPointLocationCallback(elementPoint);
            }
        }

        /// <summary>
        /// Allows every point to move and leaves offset as given, so this class puts no limit on
        /// moves.
        /// </summary>
        public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset)
        {
            return true;
        }

        /// <summary>
        /// Moves only the tag handle. The dragged location becomes an offset from the centre, so
        /// later size or position changes keep the tag where it was dropped. With the centre at (1,
        /// 1) and the tag at (1, 1.5), a drag of (0.2, 0) gives location (1.2, 1.5) and offset
        /// (0.2, 0.5). Other points are ignored.
        /// </summary>
        public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
        {
            if (elementPoint == this.pTagControlPoint)
            {
                Point2D location = this.EquipmentTagControlPoint;
                location.Offset(offset);

                this.pTagControlPointOffset.X = location.X - this.BoundingRectangle.Center.X;
                this.pTagControlPointOffset.Y = location.Y - this.BoundingRectangle.Center.Y;

                this.EquipmentTagControlPoint = location;
            }
        }

        #endregion

        /// <summary>
        /// Runs when the element joins a diagram. It links the design point to the shared component
        /// list, adds connection points once, sets up the tag, then positions the stream points.
        /// </summary>
        protected override void OnAddToDiagram(Document document)
        {
            base.OnAddToDiagram(document);

            // Assigns the same ArrayList reference, so the design point and the unit share one
            // component list.
            this.designpt.ComponentsList = this.componentsList;

            // The empty check keeps connection points from being added twice when an element that
            // already has them is added again.
            if (this.ConnectionPoints.Count == 0)
            {
                this.ConnectionPoints.Add(input1);
                this.ConnectionPoints.Add(input2);
                this.ConnectionPoints.Add(input3);
                this.ConnectionPoints.Add(input4);
                this.ConnectionPoints.Add(output1);
                this.ConnectionPoints.Add(output2);
                this.ConnectionPoints.Add(output3);
                this.ConnectionPoints.Add(this.designpt);
            }

            // A loaded element keeps its stored tag location and takes its offset from it.
            // Otherwise the tag starts below the centre at 1.5 half-heights. A height of 0.65 m
            // gives an offset of 0.325 × 1.5 = 0.4875 m. A copy or an element added again keeps
            // the offset it has.
            if (this.tagLocationLoaded)
            {
                this.pTagControlPointOffset.X = this.pTagControlPointLocation.X - this.BoundingRectangle.Center.X;
                this.pTagControlPointOffset.Y = this.pTagControlPointLocation.Y - this.BoundingRectangle.Center.Y;
            }
            else
            {
                Point2D newLocation = new Point2D(this.BoundingRectangle.Center);
                if (pTagControlPointOffset == new Point2D())
                    pTagControlPointOffset.Y += (this.BoundingRectangle.Height / 2) * 1.5;
                newLocation.Offset(this.pTagControlPointOffset);
                this.pTagControlPointLocation = newLocation;
            }

            // Runs last, so the offsets use the current bounding width.
            PositionConnectionPoints();
        }

        /// <summary>
        /// Runs after a size or position change. The base handler runs first, then the size is
        /// adjusted and the tag moves with the element.
        /// </summary>
        protected override void OnSizePositionChanged(EventArgs e)
        {
            base.OnSizePositionChanged(e);

            #region Size is based on pixel
            // A size given in pixels is replaced by a fixed 2.5 × 0.65 inches. Setting base.Size
            // bypasses this class's Size setter, so no property change events are raised here.
            if (this.Size.GetUnitType() == MeasurementUnitType.Pixel)
            {
                base.Size = new Size2D(new MeasurementUnit(2.5, MeasurementUnitType.Inch), new MeasurementUnit(.65, MeasurementUnitType.Inch));
                
            }
            #endregion
            // Follow Tag around
            Point2D canvasCenter = new Point2D(this.BoundingRectangle.Center);
            // Centre (2, 1) with offset (0, 0.4875) puts the tag at (2, 1.4875).
            canvasCenter.X = canvasCenter.X + this.pTagControlPointOffset.X;
            canvasCenter.Y = canvasCenter.Y + this.pTagControlPointOffset.Y;

            this.pTagControlPointLocation = canvasCenter;

        }

       
        /// <summary>
        /// Sets the side and offset for six of the stream connection points. output2 and the design
        /// point keep the placement they were built with. Offsets scale with the bounding width:
        /// offset is 5% and outOffset 10%. For a width of 2.5 in, input1 on the left shifts -0.0625
        /// in Y, and input2 on the bottom and output1 on the top shift +0.0625 in X. The top points
        /// input3, input4 and output3 shift -0.75, -0.5 and -0.25 in X.
        /// </summary>
        private void PositionConnectionPoints()
        {
            MeasurementUnit offset = new MeasurementUnit();
            offset = (this.BoundingRectangle.Right - this.BoundingRectangle.Left) * .05;//lower number = closer to the symbol
            MeasurementUnit outOffset = new MeasurementUnit();
            outOffset = (this.BoundingRectangle.Right - this.BoundingRectangle.Left) * .1;
            
            Point2D offsetPoint = new Point2D();
            offsetPoint.X = 0;
            offsetPoint.Y = 0;

            // Each branch resets offsetPoint to zero before applying its own shift, so no shift
            // carries over to the next point.
            if (input1 != null)
            {
                offsetPoint.Y = 0;
                offsetPoint.X = 0;
                offsetPoint.Y = offsetPoint.Y - offset / 2;

                this.input1.PositionType = ElementPointPositionType.Left;
                this.input1.Offset = offsetPoint;
            }
            if (input2 != null)
            {
                offsetPoint.Y = 0;
                offsetPoint.X = 0;
                offsetPoint.X = offsetPoint.X + offset / 2;
                this.input2.PositionType = ElementPointPositionType.Bottom;
                this.input2.Offset = offsetPoint;
            }
            if (input3 != null)
            {
                offsetPoint.Y = 0;
                offsetPoint.X = 0;
                offsetPoint.X = offsetPoint.X - outOffset*3;
                this.input3.PositionType = ElementPointPositionType.Top;
                this.input3.Offset = offsetPoint;
            }
            if (input4 != null)
            {
                offsetPoint.Y = 0;
                offsetPoint.X = 0;
                offsetPoint.X = offsetPoint.X - outOffset*2;
                this.input4.PositionType = ElementPointPositionType.Top;
                this.input4.Offset = offsetPoint;
            }
            if(output1 != null)
            {
                offsetPoint.Y = 0;
                offsetPoint.X = 0;
                offsetPoint.X = offsetPoint.X + offset/2;
                this.output1.PositionType = ElementPointPositionType.Top;                              
                this.output1.Offset = offsetPoint;
            }
            if (output3 != null)
            {
                offsetPoint.Y = 0;
                offsetPoint.X = 0;
                offsetPoint.X = offsetPoint.X - outOffset;
                this.output3.PositionType = ElementPointPositionType.Top;
                this.output3.Offset = offsetPoint;
            }
        }
        
        /// <summary>
        /// Swap without events or redraw; stored as Int16 in the archive.
        /// </summary>
        [Category("Calculation")]
        [Description("Sets the calculation mode.")]
        public eDesignMode DesignMode
        {
            get
            {
                return this.designMode;
            }

            set
            {
                if (this.designMode != value)
                {
                    this.designMode = value;
                }
            }
        }

        /// <summary>
        /// Gives the property grid an editable row bound to UIReactionEventEditor; the value itself
        /// is only the fixed text in reactions. It is excluded from XML serialization.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        [Category("Calculation")]
        [Description("Reactions Property Editor")]
        [Hookable]
        [InvalidateOnChanged(true)]
        [MergableProperty(false)]
        [CycadElement()]
        [Editor(typeof(UIReactionEventEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string Reactions
        {
            get
            {
                return this.reactions;
            }
        }

        /// <summary>
        /// The setter raises "ReactionList" events and replaces the list that is serialized, cloned
        /// and exported.
        /// </summary>
        [Browsable(false)]
        public ReactionExtList ReactionList
        {
            get
            {
                if (this.reactionExtList != null)
                {
                    return this.reactionExtList;
                }
                return null;
            }
            set
            {
                if (this.reactionExtList != value)
                {
                    this.RaisePropertyChangingEvent("ReactionList", true);
                    this.reactionExtList = value;
                    this.RaisePropertyChangedEvent("ReactionList", true);
                }
            }
        }

        /// <summary>
        /// Raises events named "Power"; saved as an object and cloned.
        /// </summary>
        [Category("Vessel")]
        [Description("Thickener Mixer Power")]
        [Hookable]
        [Recordable]
        [InvalidateOnChanged(true)]
        [CycadElement()]
        public PowerAndUnit MotorPower
        {
            get
            {
                return motorPower;
            }

            set
            {
                if (motorPower != value)
                {
                    this.RaisePropertyChangingEvent("Power", true);

                    motorPower = value;
                    this.RaisePropertyChangedEvent("Power", true);
                }
            }
        }

        /// <summary>
        /// Saved as Int16 and written to both report sheets.
        /// </summary>
        [Category("Vessel")]
        [Description("Thickener vessel materials of construction")]
        [Hookable]
        [Recordable]
        [InvalidateOnChanged(true)]
        [CycadElement()]
        public eVesselMaterialsOfConstruction MaterialsOfConstruction
        {
            get
            {
                return this.materialsOfConstruction;
            }
            set
            {
                if (this.materialsOfConstruction != value)
                {
                    this.RaisePropertyChangingEvent("MaterialsOfConstruction", true);
                    this.materialsOfConstruction = value;
                    this.RaisePropertyChangedEvent("MaterialsOfConstruction", true);
                }
            }
        }
        /// <summary>
        /// XmlProcessUnit exports the volume and the liquid volume; the design criteria sheet shows
        /// Volume and Unit.
        /// </summary>
        [Category("Calculation")]
        [Description("Thickener Volume")]
        [Hookable]
        [Recordable]
        [InvalidateOnChanged(true)]
        [CycadElement()]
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
                    this.RaisePropertyChangingEvent("Volume", true);
                    volume = value;
                    this.RaisePropertyChangedEvent("Volume", true);
                }
            }
        }

        [Category("Operating Conditions")]
        [Description("Thickener Temperature")]
        [Hookable]
        [Recordable]
        [InvalidateOnChanged(true)]
        [CycadElement()]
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
                    this.RaisePropertyChangingEvent("Temperature", true);
                    temperature = value;
                    this.RaisePropertyChangedEvent("Temperature", true);
                }
            }
        }

        [Category("Operating Conditions")]
        [Description("Thickener Pressure")]
        [Hookable]
        [Recordable]
        [InvalidateOnChanged(true)]
        [CycadElement()]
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
                    this.RaisePropertyChangingEvent("Pressure", true);
                    pressure = value;
                    this.RaisePropertyChangedEvent("Pressure", true);
                }
            }
        }

        /// <summary>
        /// Isothermal by default. XmlProcessUnit writes it twice, once in ParameterList and once in
        /// EnergyBalanceList.
        /// </summary>
        [Category("EnergyBalance")]
        [CycadElement()]
        public eEnergyBalance EnergyBalance
        {
            get
            {
                return this.energyBalance;
            }

            set
            {
                if (this.energyBalance != value)
                {
                    this.RaisePropertyChangingEvent("EnergyBalance");
                    this.energyBalance = value;
                    this.RaisePropertyChangedEvent("EnergyBalance");
                }
            }
        }

        /// <summary>
        /// ProcessDesignCriteria parses the EvaporationRate text. A value that does not parse, or
        /// parses to zero, leaves the evaporation row out.
        /// </summary>
        [Category("Calculation")]
        [CycadElement()]
        public EvaporationRateAndUnit EvaporationRate
        {
            get
            {
                return this.evaporationRate;
            }
            set
            {
                if (this.evaporationRate != value)
                {
                    this.RaisePropertyChangingEvent("EvaporationRate");
                    this.evaporationRate = value;
                    this.RaisePropertyChangedEvent("EvaporationRate");
                }
            }
        }

        /// <summary>
        /// Saved, cloned, exported as "Heat Duty" in XML and written in the last column of
        /// EquipmentList.
        /// </summary>
        [Category("EnergyBalance")]
        [CycadElement()]
        public EnergyRateAndUnit HeatTransferDuty
        {
            get
            {
                return this.heatTransferDuty;
            }
            set
            {
                if (this.heatTransferDuty != value)
                {
                    this.RaisePropertyChangingEvent("HeatTransferDuty");
                    this.heatTransferDuty = value;
                    this.RaisePropertyChangedEvent("HeatTransferDuty");
                }
            }

        }

        /// <summary>
        /// Neither saved nor cloned by this class, and setting it raises no events.
        /// </summary>
        [Browsable(false)]
        public Reaction ReactionSingle
        {
            get
            {
                return reactionSingle;
            }
            set
            {
                reactionSingle = value;
            }
        }

        /// <summary>
        /// In block mode the bounding box is filled and outlined, Text is rendered inside it, and
        /// the method returns before any symbol geometry. Otherwise the thickener symbol is drawn.
        /// </summary>
        protected override void DrawShape(IxdaLio.CycadDOM.IRenderEngine engine)
        {
            if (drawAsBlock)
            {
                Rendering.FillGeometryPrimitive(engine, this.BoundingRectangle);
                Rendering.DrawGeometryPrimitive(engine, this.BoundingRectangle);
                IRenderGraphics graphics = engine.Graphics;
                Angle angle = new Angle(0, AngleUnitType.Degree);
                // The graphics state is saved so RestoreState undoes the transform set below and
                // later drawing is not affected.
                IRenderGraphicsState originalState = graphics.SaveState();
                TransformOperationQueue queue = new TransformOperationQueue();

                Point2D rotateAtPoint = new Point2D();               
                ParagraphText paragraphText = new ParagraphText(this.Text, Rectangle2D.Empty);
                if (paragraphText != null)
                {
                    Size2D textSize = Rendering.MeasureString(engine, paragraphText.Text);
                    Rectangle2D rect = new Rectangle2D(
                    this.BoundingRectangle.Center.X - textSize.Width / 2.0,
                    this.BoundingRectangle.Center.Y - textSize.Height / 2.0,
                    textSize.Width,
                    textSize.Height);

                    paragraphText.BoundingRectangle = this.BoundingRectangle;
                    rotateAtPoint = paragraphText.BoundingRectangle.Center;

                    // The rotation is zero degrees about the text centre, so the composite
                    // transform leaves coordinates unchanged.
                    queue.Enqueue(new TransformRotate(angle, rotateAtPoint));
                    graphics.Transform = queue.GetCompositeMatrix(graphics.UnitType);

                    Point2D transformedPoint = new Point2D();
                    transformedPoint.X = paragraphText.BoundingRectangle.Center.X;
                    transformedPoint.Y = paragraphText.BoundingRectangle.Center.Y;
                    transformedPoint = GetTransformedPoint(transformedPoint);

                    // The final text box takes the element's full size, centred on the transformed
                    // centre, so the paragraph is laid out across the whole block.
                    rect = new Rectangle2D(
                    transformedPoint.X - this.BoundingRectangle.Width / 2.0,
                    transformedPoint.Y - this.BoundingRectangle.Height / 2.0,
                    this.BoundingRectangle.Width,
                    this.BoundingRectangle.Height);

                    paragraphText.BoundingRectangle = rect;


                    // The paragraph is converted from world to page coordinates before it is
                    // filled.
                    CoordinateConverter.WorldToPage(this, paragraphText).RenderFill(graphics);
                }
                graphics.RestoreState(originalState);               
                return;

            }

            else
            {
                // Symbol mode builds the outline from the four corners of the bounding rectangle.
                Point2D bottomLeft = new Point2D();
                Point2D bottomRight = new Point2D();
                Point2D topLeft = new Point2D();
                Point2D topRight = new Point2D();
                MeasurementUnit height;

                topLeft.Y = this.BoundingRectangle.Top; // y1
                topLeft.X = this.BoundingRectangle.Left; // x1
                topRight.Y = this.BoundingRectangle.Top; //y2
                topRight.X = this.BoundingRectangle.Right; //x2
                bottomLeft.Y = this.BoundingRectangle.Bottom; //y3
                bottomLeft.X = this.BoundingRectangle.Left; //x3
                bottomRight.Y = this.BoundingRectangle.Bottom; //y4
                bottomRight.X = this.BoundingRectangle.Right; //x4
                // h is 40% of the height. With Top 0, Bottom 0.65, Left 0 and Right 2.5, h is
                // 0.26, so the sides end at y 0.39 and the cone meets at (1.25, 0.65).
                height = (this.BoundingRectangle.Bottom - this.BoundingRectangle.Top) * .4; //h

                Point2D first = new Point2D();
                Point2D second = new Point2D();
                Polyspline shape = new Polyspline();

                #region Larger Tank
                // The five lines run along the top edge, down the right side to Bottom - h, slope
                // to the bottom centre, slope back up to the left at Bottom - h, and up the left
                // side, forming one closed outline that is filled and drawn.
                first.Y = topLeft.Y;
                first.X = topLeft.X;
                second.Y = topRight.Y;
                second.X = topRight.X;
                Line l1 = new Line(first, second);

                first.Y = topRight.Y;
                first.X = topRight.X;
                second.Y = bottomRight.Y - height;
                second.X = bottomRight.X;
                Line l2 = new Line(first, second);

                first.Y = bottomRight.Y - height;
                first.X = bottomRight.X;
                second.Y = bottomRight.Y;
                second.X = bottomRight.X - (bottomRight.X - topLeft.X) / 2;
                Line l3 = new Line(first, second);

                first.Y = bottomRight.Y;
                first.X = bottomRight.X - (bottomRight.X - topLeft.X) / 2;
                second.Y = bottomRight.Y - height;
                second.X = topLeft.X;
                Line l4 = new Line(first, second);

                first.Y = bottomRight.Y - height;
                first.X = topLeft.X;
                second.Y = topLeft.Y;
                second.X = topLeft.X;
                Line l5 = new Line(first, second);

                shape.AddToTail(l1);
                shape.AddToTail(l2);
                shape.AddToTail(l3);
                shape.AddToTail(l4);
                shape.AddToTail(l5);

                shape.CloseFigure(engine);

                Rendering.FillGeometryPrimitive(engine, shape);
                Rendering.DrawGeometryPrimitive(engine, shape);
                #endregion

                #region Feed
                // The feed mark is a short step at the top-left corner, 5% of the width each way.
                // For a width of 2.5 it runs from (Left, Top + 0.125) to (Left - 0.125, Top +
                // 0.125) and then to (Left - 0.125, Top).
                MeasurementUnit feedLineOffstet = new MeasurementUnit();
                feedLineOffstet = (this.BoundingRectangle.Right - this.BoundingRectangle.Left) * .05;

                first.Y = topLeft.Y + feedLineOffstet;
                first.X = topLeft.X;

                second.Y = topLeft.Y + feedLineOffstet;
                second.X = topLeft.X - feedLineOffstet;

                Line rl1 = new Line(first, second);
                Rendering.DrawGeometryPrimitive(engine, rl1);

                first.Y = topLeft.Y + feedLineOffstet;
                first.X = topLeft.X - feedLineOffstet;
                second.Y = topLeft.Y;
                second.X = topLeft.X - feedLineOffstet;

                Line rl12 = new Line(first, second);

                Polyspline rectLines = new Polyspline();
                rectLines.AddToTail(rl1);
                rectLines.AddToTail(rl12);

                Rendering.DrawGeometryPrimitive(engine, rectLines);
                #endregion Feed

                #region Outlet

                // The outlet mark mirrors the feed mark at the top-right corner, stepping outward
                // to Right plus 5% of the width.
                MeasurementUnit outeletLineOffstet = new MeasurementUnit();
                outeletLineOffstet = (this.BoundingRectangle.Right - this.BoundingRectangle.Left) * .05;

                first.Y = topRight.Y + outeletLineOffstet;
                first.X = topRight.X;

                second.Y = topRight.Y + outeletLineOffstet;
                second.X = topRight.X + outeletLineOffstet;

                Line ol1 = new Line(first, second);
                Rendering.DrawGeometryPrimitive(engine, ol1);
                first.Y = topRight.Y + outeletLineOffstet;
                first.X = topRight.X + outeletLineOffstet;
                second.Y = topRight.Y;
                second.X = topRight.X + outeletLineOffstet;

                Line ol2 = new Line(first, second);

                Polyspline rectOutLines = new Polyspline();

                rectOutLines.AddToTail(ol1);
                rectOutLines.AddToTail(ol2);

                Rendering.DrawGeometryPrimitive(engine, rectOutLines);
                #endregion

                #region Point Objects
                // Two short vertical strokes straddle the top edge. Each is pointRadius long,
                // centred on Top, and placed at the horizontal centre minus and plus half of
                // pointRadius. For Left 0 and Right 2.5, pointRadius is 0.25, so the strokes sit
                // at x 1.125 and 1.375 and run from Top + 0.125 to Top - 0.125.
                MeasurementUnit pointRadius = new MeasurementUnit();
                pointRadius = (this.BoundingRectangle.Right - this.BoundingRectangle.Left) * .1;

                first.Y = topRight.Y + (pointRadius / 2);
                first.X = topRight.X - (bottomRight.X - topLeft.X) / 2 - pointRadius / 2;

                second.Y = topRight.Y - (pointRadius / 2);
                second.X = topRight.X - (bottomRight.X - topLeft.X) / 2 - pointRadius / 2;

                Line p1 = new Line(first, second);
                Rendering.DrawGeometryPrimitive(engine, p1);

                first.Y = topRight.Y + (pointRadius / 2);
                first.X = topRight.X - (bottomRight.X - topLeft.X) / 2 + pointRadius / 2;

                second.Y = topRight.Y - (pointRadius / 2);
                second.X = topRight.X - (bottomRight.X - topLeft.X) / 2 + pointRadius / 2;

                Line p2 = new Line(first, second);
                Rendering.DrawGeometryPrimitive(engine, p2);

                #endregion

            }
        }





        /// <summary>
        /// Draws the equipment tag only when it is neither empty nor a single space; other element
        /// text is not drawn here.
        /// </summary>
        protected override void DrawText(IxdaLio.CycadDOM.IRenderEngine engine)
        {
            if ((this.equipmentTag != "") && (this.equipmentTag != " "))
            {
                RotateTag(engine);
            }

        }

        /// <summary>
        /// Draws the tag as text centred on the tag control point, with a thin outline box around
        /// it.
        /// </summary>
        private void RotateTag(IRenderEngine engine)
        {
            // The using blocks dispose the temporary style and font when drawing ends. The font
            // copies the name, size and style of the element's own text font.
            using (Style textStyle = new Style())
            {
                textStyle.TextProperties.VerticalAlignment = VerticalAlignment.Middle;
                textStyle.TextProperties.HorizontalAlignment = StringAlignment.Near;
                textStyle.OutlineProperties.Weight = LineWeight.Thin;

                using (System.Drawing.Font font = new System.Drawing.Font(this.Style.TextProperties.Font.Name, this.Style.TextProperties.Font.Size, this.Style.TextProperties.Font.Style))
                {
                    textStyle.TextProperties.Font = font;
                    engine.Graphics.SetStyle(textStyle);
                    IRenderGraphics graphics = engine.Graphics;
                    ParagraphText paragraphText = new ParagraphText("", Rectangle2D.Empty);
                    paragraphText.Text = this.equipmentTag;

                    Size2D textSize = Rendering.MeasureString(engine, equipmentTag);
                    // The box is sized to the measured tag and centred on the tag location. A tag
                    // measuring 1.0 by 0.2 at (3, 2) gives a box that starts at (2.5, 1.9) with
                    // that size.
                    paragraphText.BoundingRectangle = new Rectangle2D(
                            this.EquipmentTagControlPoint.X - textSize.Width / 2.0,
                            this.EquipmentTagControlPoint.Y - textSize.Height / 2.0,
                            textSize.Width,
                            textSize.Height);

                    Angle angle = new Angle(0, AngleUnitType.Degree);
                    // The state is saved before the transform so the RestoreState below undoes it.
                    // The rotation is zero degrees about the tag centre in page coordinates.
                    IRenderGraphicsState originalState = graphics.SaveState();
                    TransformOperationQueue queue = new TransformOperationQueue();
                    Point2D rotateAtPoint = new Point2D();
                    if (paragraphText != null)
                    {
                        rotateAtPoint = CoordinateConverter.WorldToPage(this, paragraphText.BoundingRectangle.Center);
                    }
                    if (paragraphText == null)
                    {
                        return;
                    }                    
                   
                    queue.Enqueue(new TransformRotate(angle, rotateAtPoint));
                    graphics.Transform = queue.GetCompositeMatrix(graphics.UnitType);
                    // The text is filled and its box outlined at 0.5 pt, both after conversion
                    // from world to page coordinates.
                    graphics.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.5, MeasurementUnitType.Point));
                    CoordinateConverter.WorldToPage(this, paragraphText).RenderFill(graphics);
                    CoordinateConverter.WorldToPage(this, paragraphText.BoundingRectangle).RenderOutline(graphics);
                    graphics.RestoreState(originalState);                    
                    
                    return;

                }
            }
        }


        /// <summary>
        /// Adds one ParameterList element to node, holding the thickener's values, an
        /// EnergyBalanceList subelement and the reactions. Elements are created from node's owner
        /// document.
        /// </summary>
        public void XmlProcessUnit(XmlNode node, XmlDocument doc)
        {
            XmlElement parameterList = node.OwnerDocument.CreateElement("ParameterList");
            CycadXml xmlUtil = new CycadXml();

            /*this creates a node in the output xml with Thickener parameters
            the AppendXmlParameterUtilNode is specifically for node inserted with qty and unit*/
            xmlUtil.AppendXmlNode(parameterList, "EquipmentTag", equipmentTag);
            // Uses the processType field, which holds whatever the ProcessType getter or setter
            // last stored, not a fresh value from ToString().
            xmlUtil.AppendXmlNode(parameterList, "Type", processType);
            xmlUtil.AppendXmlParameterUtilNode(parameterList, "Volume", Volume.Volume, Volume.Unit, Volume.VolumeLiquid);
            xmlUtil.AppendXmlParameterNode(parameterList, "Temperature", Temperature.Temperature, Temperature.Unit);
            xmlUtil.AppendXmlParameterNode(parameterList, "Pressure", Pressure.Pressure, Pressure.Unit);
            xmlUtil.AppendXmlParameterNode(parameterList, "Energy Balance", energyBalance.ToString());
            xmlUtil.AppendXmlParameterNode(parameterList, "Underflow Percent Solids", pcSolids.Percentage, pcSolids.Unit);
            xmlUtil.AppendXmlParameterNode(parameterList, "Wash Water Ratio", washWaterRatio.ToString());
            xmlUtil.AppendXmlParameterNode(parameterList, "Thickener Model", thickenerModel.ToString());
            xmlUtil.AppendXmlParameterNode(parameterList, "Suspended Solids", suspendedSolids.ToString());
            xmlUtil.AppendXmlParameterNode(parameterList, "Flocculant Dose", flocculantDose.ToString());

            // A new EvaporationRateAndUnit is made only to call XmlWriteEvaporation, which
            // receives this unit's evaporationRate to write.
            EvaporationRateAndUnit evap = new EvaporationRateAndUnit();
            evap.XmlWriteEvaporation(evaporationRate, parameterList);


            // EnergyBalanceList is built separately and then appended inside ParameterList.
            XmlElement heatDutyList = parameterList.OwnerDocument.CreateElement("EnergyBalanceList");

            CycadXml xmlHeat = new CycadXml();
            xmlHeat.AppendXmlParameterNode(heatDutyList, "Energy Balance", energyBalance.ToString());
            xmlHeat.AppendXmlParameterNode(heatDutyList, "Heat Duty", heatTransferDuty.EnergyRate, heatTransferDuty.Unit);

            

            // As with evaporation, a new EnergyLoss is used only to call XmlHeatLoss with this
            // unit's heatloss.
            EnergyLoss heat = new EnergyLoss();
            heat.XmlHeatLoss(heatloss, heatDutyList);
            parameterList.AppendChild(heatDutyList);

            // Reactions are written after the energy list, and ParameterList is attached to node
            // last.
            reactionExtList.XmlWriteReactions(parameterList);

            node.AppendChild(parameterList);
        }


        /// <summary>
        /// Fills one row of the equipment sheet starting one column right of col, and returns row
        /// unchanged. With col 0: type in column 1, column 2 left empty, temperature in 3, pressure
        /// 4, volume 5, design volume 6, materials 7, mass in 8, mass out 9, out minus in 10 and
        /// heat duty 11.
        /// </summary>
        public int EquipmentList(int row, int col, FarPoint.Win.Spread.SheetView shv)
        {
            int column = col;
            int rw = row;
            column++;
            // An empty equipment type is replaced by processType and stays replaced, because the
            // field itself is assigned.
            if (equipmentType == "")
            {
                equipmentType = processType;
            }
            shv.Cells[rw, column].Text = equipmentType;
            column++;
            column++;
            shv.Cells[rw, column].Text = this.Temperature.Temperature + ", " + this.Temperature.Unit;
            column++;
            shv.Cells[rw, column].Text = this.Pressure.Pressure + ", " + this.Pressure.Unit;
            column++;
			shv.Cells[rw, column].Text = this.VolumeToUnit();
			column++;
			shv.Cells[rw, column].Text = this.VolumeDesignToUnit();
			column++;
            shv.Cells[rw, column].Text = this.MaterialsOfConstruction.ToString();

            double massIn = 0;
            double massOut = 0;

            // The mass cells use a number cell type with four decimal places.
            FarPoint.Win.Spread.CellType.NumberCellType nc = new FarPoint.Win.Spread.CellType.NumberCellType();
            nc.DecimalPlaces = 4;

            column++;
            massIn = this.MassToUnit();
            shv.Cells[rw, column].Value = this.MassToUnit();
            shv.Cells[rw, column].CellType = nc;

            column++;
            massOut = this.MassFromUnit();
            shv.Cells[rw, column].Value = massOut;
            shv.Cells[rw, column].CellType = nc;

            column++;
            // The difference is out minus in, so a loss shows as negative: in 10.0 and out 9.5
            // give -0.5.
            shv.Cells[rw, column].Value = (massOut - massIn);
            shv.Cells[rw, column].CellType = nc;

            column++;
            shv.Cells[rw, column].Text = heatTransferDuty.EnergyRate + " " + heatTransferDuty.Unit;
            
            return rw;

        }
        /// <summary>
        /// Mass entering and leaving the unit come from a new MassAndEnergyFlowsProcessUnit made
        /// for each call.
        /// </summary>
        private double MassToUnit()
        {
            MassAndEnergyFlowsProcessUnit mass = new MassAndEnergyFlowsProcessUnit();
            return mass.MassToUnit(this);
        }

        private double MassFromUnit()
        {
            MassAndEnergyFlowsProcessUnit mass = new MassAndEnergyFlowsProcessUnit();
            return mass.MassFromUnit(this);
        }
		/// <summary>
		/// Formats the volume with "{0:f2}" and appends the unit after a comma, so 12.3456 becomes
		/// "12.35, " followed by the unit text. The f2 format uses the current culture's decimal
		/// separator.
		/// </summary>
		private	string VolumeToUnit()
		{
			MassAndEnergyFlowsProcessUnit ms = new MassAndEnergyFlowsProcessUnit();
			int Decimal = 2;
			string digits = "{0:f" + Decimal.ToString() + "}";
			double totalMass = ms.VolumeToUnit(this);
			string MassUnits = ms.ProcessStreamVolumeUnits();
			return (string.Format(digits, totalMass)) + ", " + MassUnits;
		}
		/// <summary>
		/// Same format as VolumeToUnit, applied to the design volume.
		/// </summary>
		private string VolumeDesignToUnit()
		{
			MassAndEnergyFlowsProcessUnit ms = new MassAndEnergyFlowsProcessUnit();
			int Decimal = 2;
			string digits = "{0:f" + Decimal.ToString() + "}";
			double totalMass = ms.VolumeDesignToUnit(this);
			string MassUnits = ms.ProcessStreamVolumeUnits();
			return (string.Format(digits, totalMass)) + ", " + MassUnits;
		}
		/// <summary>
		/// Writes the design criteria block starting two rows below row and returns the row after
		/// the reactions. The Equipment, Operating Conditions and Mass Balance sections each start
		/// with an underlined 8 pt header in column 1. Labels go in column 1, values in column 3
		/// and units in column 4. With row 10 the headers land on rows 12, 18 and 22, and suspended
		/// solids on 24.
		/// </summary>
		public int ProcessDesignCriteria(int row, FarPoint.Win.Spread.SheetView pdc)
        {
            int rw = 0;  
          
            rw = row;
            rw++;
            rw++;
            pdc.Cells[rw, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
            pdc.Cells[rw, 1].Text = "Equipment";
            rw++;
            pdc.Cells[rw, 1].Text = "Type";
            // As in EquipmentList, an empty equipmentType is filled with processType.
            if(equipmentType == "")
            {
                equipmentType = processType;
            }
            pdc.Cells[rw, 3].Text = equipmentType;
            rw++;
            pdc.Cells[rw, 1].Text = "Number of units";
            pdc.Cells[rw, 3].Text = numberOf.ToString();
            rw++;
            pdc.Cells[rw, 1].Text = "Volume";
            pdc.Cells[rw, 3].Text = this.Volume.Volume;
            pdc.Cells[rw, 4].Text = this.Volume.Unit;
            rw++;
            pdc.Cells[rw, 1].Text = "Materials Of Construction";
            pdc.Cells[rw, 3].Text = materialsOfConstruction.ToString();

            rw++;
            rw++;
            pdc.Cells[rw, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
            pdc.Cells[rw, 1].Text = "Operating Conditions";
            rw++;
            pdc.Cells[rw, 1].Text = "Temperature";
            pdc.Cells[rw, 3].Text = this.Temperature.Temperature;
            pdc.Cells[rw, 4].Text = this.Temperature.Unit;
            rw++;
            pdc.Cells[rw, 1].Text = "Pressure";
            pdc.Cells[rw, 3].Text = this.Pressure.Pressure;
            pdc.Cells[rw, 4].Text = this.Pressure.Unit;

            rw++;
            rw++;

            pdc.Cells[rw, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
            pdc.Cells[rw, 1].Text = "Mass Balance";
            rw++;
            pdc.Cells[rw, 1].Text = "Underflow Percentage Solids";
            pdc.Cells[rw, 3].Text = this.pcSolids.Percentage;
            pdc.Cells[rw, 4].Text = this.pcSolids.Unit;
            rw++;
            pdc.Cells[rw, 1].Text = "Suspended Solids in Overflow";
            pdc.Cells[rw, 3].Text = suspendedSolids.ToString();
            pdc.Cells[rw, 4].Text = "ppm";

            // Optional rows are added only for a nonzero wash water ratio and for an evaporation
            // rate that parses to a nonzero number. TryParse leaves 0 on failure, so unparsable
            // text drops the row.
            if(washWaterRatio != 0)
            {
                rw++;
                pdc.Cells[rw, 1].Text = "Wash Water Ratio";
                pdc.Cells[rw, 3].Text = washWaterRatio.ToString();
                pdc.Cells[rw, 4].Text = "fraction";
            }
            double testDouble = 0.0;
            double.TryParse(this.evaporationRate.EvaporationRate, out testDouble);
            if(testDouble != 0)
            {
                rw++;
                pdc.Cells[rw, 1].Text = "Evaporation Rate";
                pdc.Cells[rw, 3].Text = this.evaporationRate.EvaporationRate;
                pdc.Cells[rw, 4].Text = this.evaporationRate.Unit;
            }            
            
            // Right-aligns the value and unit columns for every row from row through the last row
            // written, blank and header rows included.
            for (int i = row; i <= rw; i++)
            {
                pdc.Cells[i, 3].HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Right;
                pdc.Cells[i, 4].HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Right;
                
            }
            
            Reaction reaction = new Reaction();
            // The reaction list writes its own rows from the current row and returns the last row
            // it used; one more row is added before returning.
            rw = reactionExtList.WriteReactionsPDC(rw, pdc, reactionExtList.ReactionList);
            
           rw++;
           
           return rw;
        }
        /// <summary>
        /// Returns false for every call, so the element reports its text as not editable; Text is
        /// still changed through its property.
        /// </summary>
        public override bool CanEditText()
        {
            return false;
        }

    }
}
