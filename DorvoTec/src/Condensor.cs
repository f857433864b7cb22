/*
 * Models a condenser process unit as a diagram element: it keeps operating conditions, reactions,
 * heat-transfer and equipment data, draws itself either as a labelled block or as a condenser
 * symbol, and exports its data to XML and to a spreadsheet row. The public constructor fills the
 * heat-transfer and design point collections. OnAddToDiagram then adds six connection points,
 * positions them from the element's width, and places the equipment tag at the bounding-rectangle
 * centre plus a stored offset. OnSizePositionChanged and MoveElementPointCallback keep that offset
 * and the tag location in step as the unit moves or the tag is dragged. SerializeObjectInfo writes
 * fields in a fixed order behind a version number, and DeserializeObjectInfo must read them back
 * in that same order, using the version to include or skip blocks.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;
using System.Xml;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.CycadDOM.Design;
using IxdaLio.Serialization;
using DorneNor;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

namespace DorvoTec
{
    /// <summary>
    /// Saved state goes through SerializeObjectInfo and DeserializeObjectInfo below, so a field
    /// added to the class must be written and read in both, at the same position in the sequence,
    /// to survive a save and load.
    /// </summary>
    [Serializable]
    [CustomElementTypeAttribute("Condensor", "Galnovo", "Deprecated")]
    [Description("Condensor")]
    [CycadElement("Process Unit")]
    [TypeConverter(typeof(CycadElementTypeConverter))]
    public class Condensor : Custom2DElement, IProcessUnit, IReactor, IDesignPointContainer, IEvaporationRate
    {
        #region Private Data Members
        // Control properties.
        private bool active = true;
        private bool drawAsBlock = false;
        /// <summary>
        /// Returned by the read-only Reactions property, whose Editor attribute attaches
        /// UIReactionEventEditor; nothing in this class changes the string.
        /// </summary>
        private string reactions = "Reactions"; // Property information for reactions
        ArrayList reactionList = new ArrayList();
        ReactionExtList reactionExtList = new ReactionExtList();
        ArrayList componentsList = new ArrayList();
        ArrayList selectedList = new ArrayList();
        Reaction reactionSingle;
        /// <summary>
        /// Temperature and pressure are written to XML and to the spreadsheet as value plus unit;
        /// CloneInternals gives the copy cloned objects rather than these instances.
        /// </summary>
        TemperatureAndUnit temperature = new TemperatureAndUnit();
        PressureAndUnit pressure = new PressureAndUnit();
        /// <summary>
        /// Starts as NonIsothermal; XmlProcessUnit writes it twice, once in ParameterList and once
        /// in EnergyBalanceList.
        /// </summary>
        eEnergyBalance energyBalance = eEnergyBalance.NonIsothermal;
        HeatTransferAndUnit heatTransferCoefficient = new HeatTransferAndUnit();
        eHeatTransferEquipment heatTransferEquipment = eHeatTransferEquipment.None;
        EvaporationRateAndUnit evaporationRate = new EvaporationRateAndUnit();
        eReactorModel reactorModel = eReactorModel.Extent;
        /// <summary>
        /// Heat duty, written to the EnergyBalanceList XML and to the last spreadsheet column as
        /// value and unit.
        /// </summary>
        EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit();
        EnergyRateAndUnit heatLoss = new EnergyRateAndUnit();
        /// <summary>
        /// Written to XML as "Delta Temperature" with an empty unit string.
        /// </summary>
        TemperatureAndUnit heatTransferDeltaT = new TemperatureAndUnit();
        eVesselMaterialsOfConstruction materialsOfConstruction = eVesselMaterialsOfConstruction.MildSteel;
        CompositionSelection heatingFluid = new CompositionSelection();
        CompositionSelection coolingFluid = new CompositionSelection();
        /// <summary>
        /// Returned by the Parameters property, which carries the UIParameterEventEditor attribute.
        /// </summary>
        string parameters = "Parameters"; // Property information for parameters
        TemperatureAndUnit approachTemperature = new TemperatureAndUnit();
        eHeatExchangerModel heatExchangerModel = eHeatExchangerModel.Flow;
        /// <summary>
        /// Backs the HeatTransfer property, is cloned on copy and is written to XML through
        /// XmlHeatTransfer.
        /// </summary>
        HeatTransfer heatTransfer = new HeatTransfer();
        /// <summary>
        /// Lower-case heatloss is the EnergyLoss behind the HeatLoss property and is the one saved
        /// and written to XML; it is a separate field from heatLoss above, which differs only in
        /// case.
        /// </summary>
        EnergyLoss heatloss = new EnergyLoss();
        /// <summary>
        /// These three stream points, with the heat-transfer and design points, are added to
        /// ConnectionPoints by OnAddToDiagram; PositionConnectionPoints then replaces the position
        /// types given here and sets their offsets.
        /// </summary>
        ConnectionPoint input1 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.Left, "Inlet");
        ConnectionPoint output1 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.Right, "Outlet");
        ConnectionPoint condensate = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.Right, "Condensate");
        /// <summary>
        /// The two heat-transfer points are held in heatTransferPoints and, once the unit is added
        /// to a diagram, also in ConnectionPoints.
        /// </summary>
        HeatTransferPoint heatTransferPtIn = new HeatTransferPoint(ConnectionPointType.Input, ElementPointPositionType.Bottom, "Heat Transfer Inlet");
        HeatTransferPoint heatTransferPtOut = new HeatTransferPoint(ConnectionPointType.Output, ElementPointPositionType.Top, "Heat Transfer Outlet");
        /// <summary>
        /// The design point sits in designPoints, and in ConnectionPoints after OnAddToDiagram. It
        /// is saved inside the design point list and once more on its own, and OnAddToDiagram
        /// passes it componentsList.
        /// </summary>
        DesignPoint designpt = new DesignPoint(ConnectionPointType.Input, ElementPointPositionType.BoundingRectangleBottom, "Design Point");
        /// <summary>
        /// Both collections are created only by the public constructor; on the archive path they
        /// start null and DeserializeObjectInfo creates each one only when the archive holds at
        /// least one point for it.
        /// </summary>
        ConnectionPointCollection designPoints;
        ConnectionPointCollection heatTransferPoints;
        /// <summary>
        /// Stays -1 until a value is assigned through ProcessUnitID.
        /// </summary>
        int processUnitID = -1;
        /// <summary>
        /// Filled from ToString() by the ProcessType getter; XmlProcessUnit and EquipmentList read
        /// this field directly, so they see whatever that getter, a load or the setter last stored.
        /// </summary>
        string processType = "";
        string equipmentTag = "";
        string equipmentDescription = "";
        string equipmentType = "";
        eDesignMode designMode = eDesignMode.Design;
        /// <summary>
        /// Created once by BuildControlPoints and reused afterwards, so the reference comparisons
        /// in the element-point callbacks keep matching it across rebuilds.
        /// </summary>
        ControlPoint pTagControlPoint;
        /// <summary>
        /// Tag location minus bounding-rectangle centre. OnSizePositionChanged adds it back to the
        /// centre on each move or resize, so the tag follows the unit; OnAddToDiagram treats an
        /// all-zero offset as not yet set.
        /// </summary>
        Point2D pTagControlPointOffset = new Point2D();
        /// <summary>
        /// Where the equipment tag is drawn and where its control point is reported; this is saved,
        /// and the offset is derived from it on load.
        /// </summary>
        Point2D pTagControlPointLocation = new Point2D(.5, .5, MeasurementUnitType.Centimeter);

        [NonSerialized]
        int numberOf = 1;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the Condensor class
        /// </summary>
        public Condensor()
        {
            // The outline weight is set before any drawing so every new unit starts at 0.75
            // points.
            MeasurementUnit lineweight = new MeasurementUnit(0.75, MeasurementUnitType.Point);
            Style.OutlineProperties.Weight = new LineWeight(lineweight);

            // Both collections are owned by this element. The archive constructor does not run
            // these lines, which is why DeserializeObjectInfo checks both collections for null.
            heatTransferPoints = new ConnectionPointCollection(this);
            designPoints = new ConnectionPointCollection(this);
            // Points are added only to an empty collection, so a collection that already holds
            // entries gets no duplicates.
            if (heatTransferPoints.Count == 0)
            {
                heatTransferPoints.Add(heatTransferPtIn);
                heatTransferPoints.Add(heatTransferPtOut);
            }
            // DesignPoints returns the same designPoints field, so this tests the collection
            // created just above.
            if (this.DesignPoints.Count == 0)
            {
                designPoints.Add(designpt);
            }

        }

        #endregion

        #region Serialization

        // Construtor used by the deserialization mechanism (see Element::ElementDeserialize)
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="archive">The deserialization archive.</param>
        [Description("Constructor.")]
        protected Condensor(StructuredDeserializationArchive archive)
            : base(archive)
        {
            //ObjectInfo is read automatically by the base element deserializer
        }
        /// <summary>
        /// Serializes the object info part for the element.
        /// </summary>
        /// <param name="archive">The serialization archive.</param>
        [Description("Serializes the object info part for the element.")]
        protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
        {
            // The base part is written first; DeserializeObjectInfo also reads its base part
            // first, and every value after the version must be read back in exactly this order.
            base.SerializeObjectInfo(archive);

            // Current format number; DeserializeObjectInfo passes the same number to ReadVersion
            // and compares the stored version against thresholds to decide which blocks to read.
            archive.WriteVersion(2, 0, 0, 8);

            //version 1.0.0.0
            archive.WriteObject(reactionExtList);
            archive.WriteObject(temperature);
            archive.WriteObject(pressure);
            // Enums are written as 32-bit ints; the reader narrows each through Int16 before
            // casting back to the enum.
            archive.Write((Int32)energyBalance);
            archive.Write((int)reactorModel);
            archive.Write((int)designMode);
            archive.Write(processUnitID);
            // Read back in this order: equipmentTag, equipmentDescription, processType.
            archive.Write(equipmentTag);
            archive.Write(equipmentDescription);
            archive.Write(processType);
            archive.WriteObject(heatTransferDuty);
            archive.WriteObject(heatTransferDeltaT);
            archive.WriteObject(evaporationRate);

            // A null collection is written as a count of 0, so the reader reads no point objects
            // for it.
            if (heatTransferPoints == null)
                archive.Write(0);

            else
            {
                // The count precedes the objects so the reader knows how many ReadObject calls to
                // make; each entry is cast to HeatTransferPoint, so the collection must hold only
                // that type.
                archive.Write(heatTransferPoints.Count); // Number of conn pts

                for (int i = 0; i < heatTransferPoints.Count; i++)
                {
                    archive.WriteObject((HeatTransferPoint)heatTransferPoints[i]);
                }
            }

            // design points
            if (designPoints == null)
                archive.Write(0);
            else
            {
                archive.Write(designPoints.Count); // Number of conn pts
                for (int i = 0; i < designPoints.Count; i++)
                {
                    // Each entry is cast to DesignPoint, so designPoints must contain only design
                    // points.
                    archive.WriteObject((DesignPoint)designPoints[i]);
                }
            }

            // designpt is written again after the list, and the reader assigns this copy to
            // designpt after reading the list.
            archive.WriteObject(designpt);
            // Only the tag location is stored; the offset is rebuilt from it on load.
            DomSerializationHelper.WritePoint2D(archive, pTagControlPointLocation);

            //version 1.0.0.2 and later
            archive.WriteObject(approachTemperature);
            // This block is read back only when the stored version is at least 1.0.0.2.
            archive.Write((int)heatExchangerModel);
            archive.WriteObject(heatloss);
            archive.WriteObject(heatTransfer);

            //Version 1.0.0.4 and later
            archive.Write(numberOf);
            archive.Write(drawAsBlock);
            archive.Write(equipmentType);

            //Version 1.0.0.5 and later
            archive.Write(active);

            //Version 2.0.0.8 and later
            archive.Write((int)materialsOfConstruction);


        }
        /// <summary>
        /// Deserializes the object info part for the element.
        /// </summary>
        /// <param name="archive">The deserialization archive.</param>
        [Description("Deserializes the object info part for the element.")]
        protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
        {
            // Base part first, mirroring SerializeObjectInfo.
            base.DeserializeObjectInfo(archive);

            // Returns the stored version as an int that is compared below with
            // DottedVersion.BuildVersion values; the argument is the current format, 2.0.0.8.
            int version = archive.ReadVersion(2, 0, 0, 8);

            int i = 0;
            if (version < DottedVersion.BuildVersion(2, 0, 0, 0))
            {
                i = (int)archive.ReadInt32();
                for (int j = 0; j < i; j++)
                {
                    // The as cast gives null when the stored object is not a Reaction, and that
                    // null is still added to the list.
                    reactionExtList.ReactionList.Add(archive.ReadObject() as Reaction);
                }
            }
            else
            {
                // The as cast leaves reactionExtList null if the stored object has another type;
                // ReactionList then returns null.
                reactionExtList = archive.ReadObject() as ReactionExtList;
            }

            // Each as cast yields null instead of throwing when the archive holds an object of a
            // different type.
            temperature = archive.ReadObject() as TemperatureAndUnit;
            pressure = archive.ReadObject() as PressureAndUnit;
            // These were written as 32-bit ints and are narrowed through Int16 before the enum
            // cast.
            energyBalance = (eEnergyBalance)(Int16)archive.ReadInt32();
            reactorModel = (eReactorModel)(Int16)archive.ReadInt32();
            designMode = (eDesignMode)(Int16)archive.ReadInt32();
            processUnitID = (int)archive.ReadInt32();
            equipmentTag = archive.ReadString();
            equipmentDescription = archive.ReadString();
            processType = archive.ReadString();
            if (version < DottedVersion.BuildVersion(1, 0, 0, 2))
            {
                heatTransferEquipment = (eHeatTransferEquipment)(Int16)archive.ReadInt32();
                heatTransferCoefficient = archive.ReadObject() as HeatTransferAndUnit;
            }
            heatTransferDuty = archive.ReadObject() as EnergyRateAndUnit;
            heatTransferDeltaT = archive.ReadObject() as TemperatureAndUnit;
            evaporationRate = archive.ReadObject() as EvaporationRateAndUnit;


            i = 0;
            // Count written by SerializeObjectInfo, which is 0 when the collection was null.
            i = (int)archive.ReadInt32();
            // When the element is built through the archive constructor, the public constructor
            // never ran, so this collection can be null; it is created only for a count above
            // zero. With a count of 0 it stays null, and the next save writes 0 again.
            if (heatTransferPoints == null && i > 0)
                heatTransferPoints = new ConnectionPointCollection(this);
            if (heatTransferPoints != null)
            {
                // Points read here are appended, so a collection that already held entries keeps
                // them.
                for (int j = 0; j < i; j++)
                {
                    HeatTransferPoint cp = archive.ReadObject() as HeatTransferPoint;
                    if (heatTransferPoints != null)
                        heatTransferPoints.Add(cp);

                }
            }

            //design points
            i = 0;
            // Same count-then-objects pattern as the heat-transfer points.
            i = (int)archive.ReadInt32();
            if (designPoints == null && i > 0)
                designPoints = new ConnectionPointCollection(this);

            if (designPoints != null)
            {
                for (int j = 0; j < i; j++)
                {
                    // Each point read also becomes designpt, so after the loop designpt is the
                    // last one read, until the standalone copy read next replaces it.
                    designpt = archive.ReadObject() as DesignPoint;
                    if (designPoints != null)
                        designPoints.Add(designpt);

                }
            }



            // The separately written design point, read at the position where SerializeObjectInfo
            // wrote it.
            designpt = archive.ReadObject() as DesignPoint;
            pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
            // The tag's offset is not written: it is taken back from the place read, from the
            // centre OnSizePositionChanged places it from.
            pTagControlPointOffset = new Point2D(pTagControlPointLocation - BoundingRectangle.Center);

            if (version < DottedVersion.BuildVersion(1, 0, 0, 2))
            {
                heatingFluid = archive.ReadObject() as CompositionSelection;
                coolingFluid = archive.ReadObject() as CompositionSelection;
            }

            //Version 1.0.0.2 and later
            if (version >= DottedVersion.BuildVersion(1, 0, 0, 2))
            {
                approachTemperature = archive.ReadObject() as TemperatureAndUnit;
                heatExchangerModel = (eHeatExchangerModel)(Int16)archive.ReadInt32();
                heatloss = archive.ReadObject() as EnergyLoss;
                heatTransfer = archive.ReadObject() as HeatTransfer;
            }

            //Version 1.0.0.4 and later
            if (version >= DottedVersion.BuildVersion(1, 0, 0, 4))
            {
                numberOf = archive.ReadInt32();
                drawAsBlock = archive.ReadBoolean();
            }

            //Version 1.0.0.5 and later
            if (version >= DottedVersion.BuildVersion(1, 0, 0, 5))
            {
                equipmentType = archive.ReadString();
                active = archive.ReadBoolean();
            }

            //Version 2.0.0.8 and later
            if (version >= DottedVersion.BuildVersion(2, 0, 0, 8))
            {
                // Read as an int and cast directly, unlike the Int16-narrowed enums above.
                materialsOfConstruction = (eVesselMaterialsOfConstruction)archive.ReadInt32();
            }

        }
        /// <summary>
        /// Copies this unit's settings onto shallowCopy after the base class has copied its part.
        /// The reaction list, temperature, pressure, style and heat transfer are copied with
        /// Clone(), and the other values are assigned as they are. Fields not named here, such as
        /// drawAsBlock, numberOf, active, heatloss, evaporationRate and approachTemperature, keep
        /// whatever shallowCopy already holds.
        /// </summary>
        protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
        {
            //Make cloned control the same as the original
            base.CloneInternals(shallowCopy, resetNontransferableData);
            // When the target is not a Condensor, only the base part is copied.
            if (!(shallowCopy is Condensor)) return;

            //Now transfer all attributes of the control definition
            ((shallowCopy as Condensor).reactionExtList) = (ReactionExtList)reactionExtList.Clone();
            (shallowCopy as Condensor).Temperature = (TemperatureAndUnit)Temperature.Clone();
            (shallowCopy as Condensor).Pressure = (PressureAndUnit)Pressure.Clone();
            (shallowCopy as Condensor).EnergyBalance = energyBalance;
            (shallowCopy as Condensor).HeatTransferEquipment = heatTransferEquipment;
            (shallowCopy as Condensor).EquipmentType = equipmentType;
            (shallowCopy as Condensor).ReactorModel = reactorModel;
            (shallowCopy as Condensor).DesignMode = designMode;
            (shallowCopy as Condensor).EquipmentTag = equipmentTag;
            (shallowCopy as Condensor).EquipmentDescription = equipmentDescription;
            (shallowCopy as Condensor).ProcessType = processType;
            (shallowCopy as Condensor).HeatTransferDuty = heatTransferDuty;
            (shallowCopy as Condensor).Style = (Style)Style.Clone();
            (shallowCopy as Condensor).Size = this.Size;
            (shallowCopy as Condensor).EquipmentType = equipmentType;
            (shallowCopy as Condensor).HeatTransfer = (HeatTransfer)heatTransfer.Clone();
            (shallowCopy as Condensor).MaterialsOfConstruction = materialsOfConstruction;
            (shallowCopy as Condensor).pTagControlPointLocation = pTagControlPointLocation;
            (shallowCopy as Condensor).pTagControlPointOffset = pTagControlPointOffset;

        }
        #endregion

        #region Element/Custom2DElement Overrides for C# Element Support

        // Element type - Overridden from IxdaLio.CycadDOM.Element
        [Browsable(false)]
        public override string FriendlyTypeName
        {
            // Fixed name; the Description property below returns the same string.
            get { return "Condensor"; }
        }

        // Element description - Overridden from IxdaLio.CycadDOM.Element
        [Browsable(false)]
        public override string Description
        {
            get { return "Condensor"; }
        }
        //Text - Overridden from IxdaLio.CycadDOM.Element
        [Category("Appearance"), Description("Text description that is drawn when the unit is drawn as a block."), IxdaLio.CycadDOM.Hookable(true), Recordable(true), InvalidateOnChanged(true), MergableProperty(false), CycadElement]
        public new string Text
        {
            get { return base.Text; }
            set
            {
                // Nothing happens when the value is equal. Otherwise the changing event, the
                // write, Invalidate and the changed event run in that order, the pattern the other
                // appearance setters below follow.
                if (base.Text != value)
                {
                    RaisePropertyChangingEvent("Text");
                    base.Text = value;
                    Invalidate();
                    RaisePropertyChangedEvent("Text");
                }
            }
        }
        [Category("Appearance"), Description("Draw the unit as a block. Used when the drawing type is a Block Flow Diagram"), CycadElement]
        public bool DrawAsBlock
        {
            get { return drawAsBlock; }
            set
            {
                // Switching this changes which branch DrawShape takes, so the element is
                // invalidated to redraw.
                if (drawAsBlock != value)
                {
                    RaisePropertyChangingEvent("DrawAsBlock");
                    drawAsBlock = value;
                    Invalidate();
                    RaisePropertyChangedEvent("DrawAsBlock");
                }
            }
        }


        // Visible
        [Category("Appearance"), Description("Visibility"), Hookable(true), Recordable(true), InvalidateOnChanged(true), MergableProperty(false), CycadElement]
        public new bool Visible
        {
            get { return base.Visible; }
            set
            {
                if (base.Visible != value)
                {
                    RaisePropertyChangingEvent("Visible");
                    base.Visible = value;
                    Invalidate();
                    RaisePropertyChangedEvent("Visible");
                }
            }
        }

        // Style
        [Category("Appearance"), Description("Style"), Hookable(true), Recordable(true), InvalidateOnChanged(true), MergableProperty(false), CycadElement]
        public new Style Style
        {
            get { return base.Style; }
            set
            {
                // Compares through the Style getter, which returns base.Style. The events pass
                // true, where Size, Opacity and PinPoint pass false.
                if (Style != value)
                {
                    RaisePropertyChangingEvent("Style", true);
                    base.Style = value;
                    Invalidate();
                    RaisePropertyChangedEvent("Style", true);
                }
            }
        }

        // Layers
        [Category("Appearance"), Description("Set the layer to which this drawing element belongs."), CycadElement]
        public new ElementLayerCollection Layers
        {
            get { return base.Layers; }
        }

        // Bounding rectangle
        [Category("Appearance"), Description("Size"), Hookable(true), Recordable(true), InvalidateOnChanged(true), MergableProperty(false), CycadElement]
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

        // Opacity
        [Category("Appearance"), Description("Opacity"), Hookable(true), Recordable(true), InvalidateOnChanged(true), MergableProperty(false), CycadElement]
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

        // PinPoint
        [Category("Appearance"), Description("Pinpoint"), CycadElement]
        public new ElementPinPoint PinPoint
        {
            get { return base.PinPoint; }
            set
            {
                if (base.PinPoint != value)
                {
                    // Events are raised under "Pinpoint" with a lower-case p, not under the
                    // property name.
                    RaisePropertyChangingEvent("Pinpoint", false);
                    base.PinPoint = value;
                    Invalidate();
                    RaisePropertyChangedEvent("Pinpoint", false);
                }
            }
        }

        /////////////////////////////////////////////////////////////////////////
        // Property listing  

        // ConnectionPoints
        [Category("Process Unit"), Description("Connection points for the connection of input and output streams to the unit"), CycadElement]
        public new IxdaLio.CycadDOM.ConnectionPointCollection ConnectionPoints
        {
            get { return base.ConnectionPoints; }
        }

        /////////////////////////////////////////////////////////////////////////
        // Other properties  
        #region Comment
        [CycadElement, Category("Process Unit"), Description("The number of pieces of equipment that is represented by this symbol.")]
        public int NumberOf
        {
            get { return numberOf; }
            set
            {
                // Events are raised on every set, even when the value is unchanged, and there is
                // no redraw.
                RaisePropertyChangingEvent("NumberOf", false);
                numberOf = value;
                RaisePropertyChangedEvent("NumberOf", false);
            }
        }
        #endregion
        [Browsable(false)]
        public DesignPoint DesignPoint
        {
            get { return designpt; }
            set
            {
                // Replacing designpt here raises no events and does not update designPoints or
                // ConnectionPoints, which keep the previous object.
                if (designpt != value)
                {
                    designpt = value;
                }
            }
        }
        [Category("Process Unit")]
        public ConnectionPointCollection DesignPoints
        {
            get { return designPoints; }
            // Replaces the collection without raising events.
            set { if (designPoints != value) designPoints = value; }
        }

        // The Heat Transfer
        [Category("EnergyBalance"), CycadElement, Description("Set the information required in order to calculate the heat transfer to the equipment.")]
        public HeatTransfer HeatTransfer
        {
            get
            {
                // Reading has side effects: it refreshes heatTransferEquipment from the
                // HeatTransfer object and calls Invalidate on every read, so HeatTransferEquipment
                // is current only after this getter has run.
                heatTransferEquipment = heatTransfer.HeatTransferEquipment;
                this.Invalidate();
                return heatTransfer;
            }
            set
            {
                // The setter neither refreshes heatTransferEquipment nor redraws; that happens on
                // the next read of the getter.
                if (heatTransfer != value)
                {
                    RaisePropertyChangingEvent("HeatTransfer");
                    heatTransfer = value;
                    RaisePropertyChangedEvent("HeatTransfer");
                }
            }
        }
        // Heat transfer 2
        [Category("EnergyBalance"), CycadElement, Description("Sets the amount or returns the calculated amount of heat lost or gained from the environment.")]
        public EnergyLoss HeatLoss
        {
            get {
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
        #region ProcessInterface
        // Components list Property: Transfers list from Process Report to Query Element Control

        [Category("Process Unit"), Browsable(false)]
        public ArrayList ComponentsList
        {
            get { return componentsList; }
            set
            {
                // No change events are raised. The list is also handed to heatingFluid when that
                // object exists. OnAddToDiagram gives the list held at that time to the design
                // point, so later assignments here do not reach it.
                componentsList = value;
                if (heatingFluid != null)
                    heatingFluid.ComponentList = value;
            }
        }
        /// <summary>
        /// Returns the list of selected components from the process material.  This is set by the process editor.
        /// </summary>
        [Browsable(false)]
        public ArrayList SelectedList
        {
            get
            {
                // Both branches return the field, so null comes back when the field is null.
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
                    // Events are raised under the name "Selected", not "SelectedList".
                    RaisePropertyChangingEvent("Selected", true);
                    selectedList = value;
                    RaisePropertyChangedEvent("Selected", true);

                }
            }
        }
        /// <summary>
        /// Boolean that determines if the process unit is on and if it generate an output.
        /// </summary>
        [CycadElement, Category("Calculation"), Description("Set whether the unit is to be calculated.")]
        public bool Active
        {
            get { return active; }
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
        /// Gets or sets the unique ID of the process unit
        /// </summary>
        [CycadElement, Category("Process Unit"), Description("The ProcessUnitID value, which is set automatically"), ReadOnly(true)]
        public int ProcessUnitID
        {
            get { return processUnitID; }
            set
            {
                // No events are raised for a change of this ID.
                if (processUnitID != value)
                    processUnitID = value;
            }
        }

        /// <summary>
        /// Gets or sets the process type.
        /// </summary>
        [CycadElement, Category("Process Unit"), Description("Gets or sets the Process Type.")]
        public string ProcessType
        {
            get
            {
                // The type name is taken from the second dot-separated segment of ToString(). For
                // example, "DorvoTec.Condensor" gives "Condensor". Any value set
                // through the setter is overwritten on the next read, and a string with no dot
                // makes temp[1] throw.
                string s = this.ToString();
                string[] temp = new string[2] { "", "" };
                temp = s.Split('.');
                processType = temp[1];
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
        /// <summary>
        /// Gets or sets the equipment tag.
        /// </summary>
        [CycadElement, Category("Process Unit"), Editor(typeof(MultilineTextEditor), typeof(UITypeEditor)), Description("The equipment number or tag.")]
        public string EquipmentTag
        {
            get { return equipmentTag; }
            set
            {
                // Invalidates because DrawText draws this tag; no property events are raised.
                if (equipmentTag != value)
                {
                    equipmentTag = value;
                    Invalidate();
                }

            }
        }
        /// <summary>
        /// Gets or sets the equipment description.
        /// </summary>
        [CycadElement, Category("Process Unit"), Editor(typeof(MultilineTextEditor), typeof(UITypeEditor)), Description("A description of the equipment.")]
        public string EquipmentDescription
        {
            get { return equipmentDescription; }
            set
            {
                if (equipmentDescription != value)
                {
                    // No property events are raised for this change.
                    equipmentDescription = value;
                    Invalidate();
                }

            }
        }
        /// <summary>
        /// Gets or sets the equipment type.
        /// </summary>
        [CycadElement, Category("Process Unit"), Editor(typeof(MultilineTextEditor), typeof(UITypeEditor)), Description("The type, model or additional name of the equipment.")]
        public string EquipmentType
        {
            get { return equipmentType; }
            set
            {
                if (equipmentType != value)
                {
                    // Read by EquipmentList, which fills it from processType when it is empty.
                    equipmentType = value;
                    Invalidate();
                }

            }
        }
        /// <summary>
        /// Gets or sets the reactor model to be used,
        /// </summary>
        [Category("Reactions"), Description("The type of reactor model to be used.")]
        public eReactorModel ReactorModel
        {
            get { return reactorModel; }
            set
            {
                // No events and no redraw; DesignMode below behaves the same way.
                if (reactorModel != value)
                {
                    reactorModel = value;
                }
            }
        }
        /// <summary>
        /// Gets or sets the reaction scenario.
        /// </summary>
        [Browsable(false)]
        public Reaction ReactionSingle
        {
            set { reactionSingle = value; }
            get { return reactionSingle; }
        }

        /// <summary>
        /// Gets or sets the design mode.
        /// </summary>
        [Category("Calculation"), Description("Sets the calculation mode.")]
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

        /// <summary> 
        /// Gets or sets the parameter property editor string- Do not remove
        /// </summary>
        [Category("Calculation"), IxdaLio.CycadDOM.Hookable(true), InvalidateOnChanged(true), MergableProperty(false), Editor(typeof(UIParameterEventEditor), typeof(UITypeEditor)), XmlIgnore(), Description("Control Property Editor")]
        public string Parameters
        {
            get { return parameters; }
            set { parameters = value; }
        }



        /// <summary>
        /// Gets the reactions property editor string- Do not remove
        /// </summary>
        [Category("Calculation"), IxdaLio.CycadDOM.Hookable(true), InvalidateOnChanged(true), MergableProperty(false), Editor(typeof(UIReactionEventEditor), typeof(UITypeEditor)), XmlIgnore(), Description("Reactions Property Editor"), CycadElement]
        public string Reactions
        {
            get { return reactions; }
        }
        /// <summary>
        /// Gets or sets the list of reactions taking place in the reactor.
        /// </summary>
        [Browsable(false)]
        public ReactionExtList ReactionList
        {
            get
            {
                // Both branches return the field, null included.
                if (reactionExtList != null)
                    return reactionExtList;
                return null;
            }
            set
            {
                if (reactionExtList != value)
                {
                    // Events carry true, as for Temperature and Pressure.
                    RaisePropertyChangingEvent("ReactionList", true);
                    reactionExtList = value;
                    RaisePropertyChangedEvent("ReactionList", true);
                }
            }
        }

        #endregion

        #region Public Methods

        // The Approach Temperature
        [Category("Parameters"), Description("Difference in temperature between outlets of the two streams leaving the heat exchanger.")]
        public TemperatureAndUnit ApproachTemperature
        {
            get { return approachTemperature; }
            set
            {
                if (approachTemperature != value)
                {
                    // Events use the name "Approach Temperature", with a space, which listeners
                    // must match instead of the property name.
                    RaisePropertyChangingEvent("Approach Temperature");
                    approachTemperature = value;
                    RaisePropertyChangedEvent("Approach Temperature");
                }
            }
        }
        // Output Property: Pass data to the Process Report
        [Category("EnergyBalance"), CycadElement, ReadOnly(true)]
        public EnergyRateAndUnit HeatTransferDuty
        {
            // ReadOnly(true) marks it read-only in the property grid; the setter stays callable
            // from code and raises the usual events.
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

        /// <summary>
        /// Gets or sets the materials of construction.
        /// </summary>
        [Category("Vessel"), IxdaLio.CycadDOM.Hookable(true), Recordable(true), InvalidateOnChanged(true), Description("The materials of construction"), CycadElement]
        public eVesselMaterialsOfConstruction MaterialsOfConstruction
        {
            get { return materialsOfConstruction; }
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
        /// Gets or sets the temperature.
        /// </summary>
        [Category("Operating Conditions"), IxdaLio.CycadDOM.Hookable(true), Recordable(true), InvalidateOnChanged(true), Description("HeatExchanger Temperature"), CycadElement]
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
        /// <summary>
        /// Gets or sets the pressure.
        /// </summary>
        [Category("Operating Conditions"), IxdaLio.CycadDOM.Hookable(true), Recordable(true), InvalidateOnChanged(true), Description("HeatExchanger Pressure"), CycadElement]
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

        // EnergyBalance
        [Category("EnergyBalance"), CycadElement]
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

        // HeatTransferEquipment
        [Category("Vessel")]
        public eHeatTransferEquipment HeatTransferEquipment
        {
            get { return heatTransferEquipment; }
            set
            {
                if (heatTransferEquipment != value)
                {
                    // Event name is "Heat Transfer Equipment", with spaces, not the property name.
                    RaisePropertyChangingEvent("Heat Transfer Equipment");
                    heatTransferEquipment = value;
                    RaisePropertyChangedEvent("Heat Transfer Equipment");
                }
            }
        }

        // EvaporationRate        
        [Category("Vessel")]
        public EvaporationRateAndUnit EvaporationRate
        {
            get { return evaporationRate; }
            set
            {
                if (evaporationRate != value)
                {
                    RaisePropertyChangingEvent("EvaporationRate");
                    evaporationRate = value;
                    RaisePropertyChangedEvent("EvaporationRate");
                }
            }
        }
        # endregion

        /// <summary>
        /// The equipment tag control point.
        /// </summary>
        [ReadOnly(true), Category("Process Unit"), Description("Position of the TagControlPoint")]
        public Point2D EquipmentTagControlPoint
        {
            get { return pTagControlPointLocation; }
            set
            {
                // Size/position events as well as property events bracket the change. Only the
                // location changes here; pTagControlPointOffset is left alone.
                // OnSizePositionChanged rebuilds the location from the centre plus that offset, so
                // it would move the tag back unless the caller updates the offset first, as
                // MoveElementPointCallback does.
                Point2D newTagPoint = value;
                if (pTagControlPointLocation != newTagPoint)
                {
                    RaisePropertyChangingEvent("pTagControlPoint");
                    RaiseSizePositionChangingEvent();
                    // Just change the point location
                    pTagControlPointLocation = newTagPoint;
                    RaiseSizePositionChangedEvent();
                    RaisePropertyChangedEvent("pTagControlPoint");
                }
            }
        }
        #region ElementPoint/ControlPoint/ConnectionPoint Overrides

        protected override ControlPointCollection BuildControlPoints()
        {
            // Starts from the base control points and appends the tag point.
            ControlPointCollection controlPoints = base.BuildControlPoints();

            // Add the tag positionpoint
            if (pTagControlPoint == null)
            {
                // Custom position with an empty offset; GetElementPointCallbackSupported and
                // GetElementPointLocationCallback below report true and pTagControlPointLocation
                // for this point.
                pTagControlPoint = new ControlPoint(ElementPointPositionType.Custom, Point2DExtended.Empty);
                pTagControlPoint.FillColor = Color.Yellow;
            }
            controlPoints.Add(pTagControlPoint);
            return controlPoints;
        }

        // Overridden to return true for the tag control point
        public override bool GetElementPointCallbackSupported(IxdaLio.CycadDOM.ElementPoint elementPoint)
        {
            // Reference comparison with the single tag point created in BuildControlPoints.
            if (elementPoint == pTagControlPoint)
            {
                return true;
            }
            else
                return base.GetElementPointCallbackSupported(elementPoint);
        }

        // Overridden to return the tag control point position
        public override IxdaLio.CycadDOM.Geometry2D.Point2D GetElementPointLocationCallback(IxdaLio.CycadDOM.ElementPoint elementPoint)
        {
            if (elementPoint == pTagControlPoint)
            {
                return pTagControlPointLocation;
            }
            else
                return base.GetElementPointLocationCallback(elementPoint);
        }

        // Overridden to allow moving an element point
        public override bool CanMoveElementPointCallback(IxdaLio.CycadDOM.ElementPoint elementPoint, ref IxdaLio.CycadDOM.Geometry2D.Size2D offset, bool allowAdjustingOffset)
        {
            // Returns true for every element point and leaves offset as given.
            return true;
        }

        // Overridden to update the underlying element point when an element point that represents it is moved
        public override void MoveElementPointCallback(IxdaLio.CycadDOM.ElementPoint elementPoint, IxdaLio.CycadDOM.Geometry2D.Size2D offset)
        {
            // The drag offset is applied to the current tag location. Example: with the centre at
            // (5, 3) cm and the tag at (5, 3.75), a drag of (1, 0) gives a location of (6, 3.75)
            // and a stored offset of (1, 0.75).
            if (elementPoint == pTagControlPoint)
            {
                Point2D offsetPt = EquipmentTagControlPoint;
                offsetPt.Offset(offset);
                // The offset is recomputed before the location is assigned, so a later
                // OnSizePositionChanged rebuilds the same dragged position.
                pTagControlPointOffset.X = offsetPt.X - BoundingRectangle.Center.X;
                pTagControlPointOffset.Y = offsetPt.Y - BoundingRectangle.Center.Y;
                EquipmentTagControlPoint = offsetPt;
            }
            // For any other element point nothing happens, and the base implementation is not
            // called.
            return;
        }
        #endregion
        #region Drawing Virtuals
        protected override void OnAddToDiagram(Document document)
        {
            base.OnAddToDiagram(document);

            // Manually add all the connection points.
            if (this.ConnectionPoints.Count == 0)
            {
                // Points are added only when the collection is empty, so adding the same unit
                // again does not duplicate them. The order is inlet, outlet, design point, the two
                // heat-transfer points, then condensate.
                this.ConnectionPoints.Add(input1);
                this.ConnectionPoints.Add(output1);
                this.ConnectionPoints.Add(designpt);
                this.ConnectionPoints.Add(heatTransferPtIn);
                this.ConnectionPoints.Add(heatTransferPtOut);
                this.ConnectionPoints.Add(condensate);
            }

            // Pass the componentlist to the designpoint so it can 
            // build an input box when placed in the queryelement control.
            designpt.ComponentsList = componentsList;

            // Calculate the Equipment Tag's center
            Point2D center = BoundingRectangle.Center;

            // Offset the center by three quarters of the height towards the top of the unit
            if (pTagControlPointOffset == new Point2D())
                pTagControlPointOffset.Y = BoundingRectangle.Height / 2 * 1.5;

            // Add the offset to the center to give the control point location 
            center.Offset(pTagControlPointOffset);

            // Set the point
            pTagControlPointLocation = center;
            // Example: for the default 0.5 cm high box, a zero offset becomes (0, 0.375) cm, and
            // the tag sits at the centre plus that. Connection point offsets are then set from the
            // current width; this method is the only caller shown, so a later resize does not
            // reposition them.
            PositionConnectionPoints();
        }
        
        protected override void OnSizePositionChanged(EventArgs e)
        {
            //make sure the size is not left at the default (in pixels)
            base.OnSizePositionChanged(e);
            // A size still in pixels (not sized yet) is replaced by a 2 cm ×
            // 0.5 cm box.
            if (this.Size.GetUnitType() == MeasurementUnitType.Pixel)
            {
                // base.Size bypasses this class's Size setter, so no Size property events fire
                // from inside this handler.
                base.Size = new Size2D(new MeasurementUnit(2, MeasurementUnitType.Centimeter), new MeasurementUnit(.5, MeasurementUnitType.Centimeter));
            }
            // Rebuilds the tag location from the current centre plus the stored offset each time.
            // Example: a centre of (4, 2) cm and an offset of (0, 0.375) give (4, 2.375); moving
            // the unit 1 cm in X gives (5, 2.375).
            Point2D center = new Point2D(
                (MeasurementUnit)BoundingRectangle.Center.X,
                (MeasurementUnit)BoundingRectangle.Center.Y);
            center.X = center.X + pTagControlPointOffset.X;
            center.Y = center.Y + pTagControlPointOffset.Y;
            pTagControlPointLocation = center;
        }
        private void PositionConnectionPoints()
        {
            //Calculate Locations
            MeasurementUnit arcwidth; arcwidth = (BoundingRectangle.Right - BoundingRectangle.Left) * .15;
            // arcHeight, like arcwidth, is a fraction of the width, not of the height: for a 2 cm
            // wide unit, arcwidth is 0.3 cm and arcHeight 0.1 cm. DrawShape uses the same two
            // formulas.
            MeasurementUnit arcHeight; arcHeight = (BoundingRectangle.Right - BoundingRectangle.Left) * .05;

            // Two scratch points are reused by every block below; each block zeroes X and Y before
            // adding its offsets.
            Point2D connectionlocation; connectionlocation = new Point2D();
            connectionlocation.X = new MeasurementUnit(0, MeasurementUnitType.Centimeter);
            connectionlocation.Y = new MeasurementUnit(0, MeasurementUnitType.Centimeter);

            Point2D designpoint; designpoint = new Point2D();
            designpoint.X = new MeasurementUnit(0, MeasurementUnitType.Centimeter);
            designpoint.Y = new MeasurementUnit(0, MeasurementUnitType.Centimeter);

            //Connection Point
            if (output1 != null)
            {
                connectionlocation.Y = new MeasurementUnit(0, MeasurementUnitType.Centimeter);
                connectionlocation.X = new MeasurementUnit(0, MeasurementUnitType.Centimeter);
                // With a 2 cm width, the outlet offset is (0.45, -0.1) cm.
                connectionlocation.X = connectionlocation.X + arcwidth + (arcwidth / 2);
                connectionlocation.Y = connectionlocation.Y - arcHeight;
                // Replaces the Right position type given at construction with Left.
                output1.PositionType = ElementPointPositionType.Left;
                output1.Offset = new Point2DExtended(connectionlocation);
            }

            //Connection Point
            if (input1 != null)
            {
                designpoint.Y = new MeasurementUnit(0, MeasurementUnitType.Centimeter);
                designpoint.X = new MeasurementUnit(0, MeasurementUnitType.Centimeter);
                // The inlet offset mirrors the outlet, (-0.45, 0.1) cm for a 2 cm width, and its
                // position type changes from Left to Right.
                designpoint.X = designpoint.X - arcwidth - (arcwidth / 2);
                designpoint.Y = designpoint.Y + arcHeight;
                input1.PositionType = ElementPointPositionType.Right;
                input1.Offset = new Point2DExtended(designpoint);
            }

            // heat transfer connection
            if (heatTransferPtIn != null)
            {
                connectionlocation.Y = new MeasurementUnit(0, MeasurementUnitType.Centimeter);
                connectionlocation.X = new MeasurementUnit(0, MeasurementUnitType.Centimeter);
                // Heat-transfer inlet offset: (0.15, 0.1) cm for a 2 cm width.
                connectionlocation.X = connectionlocation.X + (arcwidth / 2);
                connectionlocation.Y = connectionlocation.Y + arcHeight;
                heatTransferPtIn.PositionType = (ElementPointPositionType)6;
                heatTransferPtIn.Offset = new Point2DExtended(connectionlocation);
            }
            // heat transfer connection
            if (heatTransferPtOut != null)
            {
                designpoint.Y = new MeasurementUnit(0, MeasurementUnitType.Centimeter);
                designpoint.X = new MeasurementUnit(0, MeasurementUnitType.Centimeter);
                // Heat-transfer outlet offset: (-0.15, -0.1) cm for a 2 cm width.
                designpoint.X = designpoint.X - (arcwidth / 2);
                designpoint.Y = designpoint.Y - arcHeight;
                heatTransferPtOut.PositionType = (ElementPointPositionType)2;
                heatTransferPtOut.Offset = new Point2DExtended(designpoint);
            }

            // Condensate point
            if (condensate != null)
            {
                designpoint.Y = new MeasurementUnit(0, MeasurementUnitType.Centimeter);
                designpoint.X = new MeasurementUnit(0, MeasurementUnitType.Centimeter);
                // Condensate offset: (0.45, 0) cm for a 2 cm width, the same X as the outlet with
                // no Y shift.
                designpoint.X = designpoint.X + arcwidth + (arcwidth / 2);
                designpoint.Y = designpoint.Y;
                condensate.PositionType = (ElementPointPositionType)6;
                condensate.Offset = new Point2DExtended(designpoint);
            }
        }

        #endregion

        #region Drawing Custom Element
        /// <summary>
        /// This method draws the element.
        /// </summary>
        /// <param name="engine"></param>
        protected override void DrawShape(IRenderEngine engine)
        {
            // Block mode draws the rectangle and the element's Text; the else branch draws the
            // symbol.
            if (drawAsBlock == true)
            {
                // The rectangle is filled, then outlined, both with the current style.
                Rendering.FillGeometryPrimitive(engine, BoundingRectangle);
                Rendering.DrawGeometryPrimitive(engine, BoundingRectangle);

                // Get the engine graphics context
                IRenderGraphics graphics = engine.Graphics;

                // Rotate by roundAngle.
                Angle roundAngle = new Angle(0, AngleUnitType.Degree);

                // Save the current state
                IRenderGraphicsState state = graphics.SaveState();

                // Apply the rotate transform to the graphics context
                TransformOperationQueue transforms = new TransformOperationQueue();

                // The center of where the text block is located need to be redone so that the rotate can be determine correctly after each step.
                Point2D center = new Point2D();
                // Render the text block
                ParagraphText pt = new ParagraphText(this.Text, Rectangle2D.Empty);
                if (pt != null)
                {
                    Size2D txtSize = Rendering.MeasureString(engine, pt.Text);
                    Rectangle2D cb = new Rectangle2D(
                        this.BoundingRectangle.Center.X - txtSize.Width / 2,
                        this.BoundingRectangle.Center.Y - txtSize.Height / 2,
                        txtSize.Width,
                        txtSize.Height);
                    // The text block takes the element's bounding rectangle, and its centre
                    // becomes the pivot of the rotation.
                    pt.BoundingRectangle = this.BoundingRectangle;
                    center = pt.BoundingRectangle.Center;
                    // The angle is 0 degrees, so the composite matrix applies a rotation of zero
                    // about that centre.
                    transforms.Enqueue(new TransformRotate(roundAngle, center));
                    graphics.Transform = transforms.GetCompositeMatrix(graphics.UnitType);
                    // Center the unrotated text rectangle and drop the height.
                    Point2D tst = new Point2D();
                    tst.X = pt.BoundingRectangle.Center.X;
                    tst.Y = pt.BoundingRectangle.Center.Y;
                    // The centre is mapped through the element's transform, and a rectangle of the
                    // element's full size is built around the result for the text.
                    tst = base.GetTransformedPoint(tst);
                    cb = new Rectangle2D(
                        tst.X - this.BoundingRectangle.Width / 2,
                        tst.Y - this.BoundingRectangle.Height / 2,
                        this.BoundingRectangle.Width,
                        this.BoundingRectangle.Height);
                    pt.BoundingRectangle = cb;
                    // We've applied the rotate to the graphics context so transform the text to page coordinates.
                    CoordinateConverter.WorldToPage(this, pt).RenderFill(graphics);
                }
                // Restore the state
                graphics.RestoreState(state);
            }
            else
            {
                // Symbol mode: the four corners are read from the bounding rectangle and all later
                // points are offsets from them.
                Point2D upperLeft; upperLeft = new Point2D();
                upperLeft.Y = BoundingRectangle.Top;
                upperLeft.X = BoundingRectangle.Left;

                Point2D upperRight; upperRight = new Point2D();
                upperRight.Y = BoundingRectangle.Top;
                upperRight.X = BoundingRectangle.Right;

                Point2D lowerLeft; lowerLeft = new Point2D();
                lowerLeft.Y = BoundingRectangle.Bottom;
                lowerLeft.X = BoundingRectangle.Left;

                Point2D lowerRight; lowerRight = new Point2D();
                lowerRight.Y = BoundingRectangle.Bottom;
                lowerRight.X = BoundingRectangle.Right;
                // Utilities for location
                Point2D start; start = new Point2D();
                Point2D endpoint; endpoint = new Point2D();

                // Utilities for sizing
                MeasurementUnit arcwidth; arcwidth = (BoundingRectangle.Right - BoundingRectangle.Left) * .15;
                // Same width-based sizes as PositionConnectionPoints. For a box from X 0 to 2 cm
                // and Y 0 to 0.5 cm: arcwidth 0.3, arcHeight 0.1, arcwidth/3 0.1, arcwidth/4
                // 0.075, arcwidth/6 0.05. The left ellipse box then spans X -0.1 to 0.075 and the
                // right one X 1.925 to 2.1, each the full height.
                MeasurementUnit arcHeight; arcHeight = (BoundingRectangle.Right - BoundingRectangle.Left) * .05;

                // Define upper left Partial Ellipse point
                Rectangle2D TopPartialEllipse; TopPartialEllipse = new Rectangle2D(upperLeft.X - arcwidth / 3, upperLeft.Y, arcwidth / 4 + arcwidth / 3, lowerLeft.Y - upperLeft.Y);

                // Define upper right Partial Ellipse point
                Rectangle2D TopPartialEllipse2; TopPartialEllipse2 = new Rectangle2D(upperRight.X - arcwidth / 4, upperRight.Y, arcwidth / 4 + arcwidth / 3, lowerLeft.Y - upperLeft.Y);

                // Define Bottom polyspline
                Polyspline bottomboarder; bottomboarder = new Polyspline();
                // start of down pipe
                endpoint.Y = lowerLeft.Y + arcwidth / 6;
                endpoint.X = lowerLeft.X + arcwidth;
                start.Y = lowerLeft.Y;
                start.X = lowerLeft.X + arcwidth;

                // bottomboarder is one outline built from these pieces in order. It has a stub of
                // arcwidth/6 at X = left + arcwidth, a run along the Bottom edge with a notch of
                // width and height arcHeight centred at left + arcwidth/2, and the left half
                // ellipse. It ends with a run along the Top edge back to left + arcwidth, another
                // stub, and a vertical line back to the Bottom edge. In the example the notch
                // sides are at X 0.10 and 0.20 and its head spans about 0.067 to 0.233.
                Line downpipe; downpipe = new Line(endpoint, start);

                // start of bottom weir
                endpoint.Y = lowerLeft.Y;
                endpoint.X = lowerLeft.X + arcwidth;
                start.Y = lowerLeft.Y;
                start.X = lowerLeft.X + (arcwidth / 2) + (arcHeight / 2);
                Line bottomweirleft; bottomweirleft = new Line(endpoint, start);

                // up part of weir
                endpoint.Y = lowerLeft.Y;
                endpoint.X = lowerLeft.X + (arcwidth / 2) + (arcHeight / 2);
                start.Y = lowerLeft.Y + arcHeight;
                start.X = lowerLeft.X + (arcwidth / 2) + (arcHeight / 2);
                Line upleftside; upleftside = new Line(endpoint, start);

                // head of weir
                endpoint.Y = lowerLeft.Y + arcHeight;
                endpoint.X = lowerLeft.X + (arcwidth / 2) + (arcHeight / 2) + (arcHeight / 3);
                start.Y = lowerLeft.Y + arcHeight;
                start.X = lowerLeft.X + (arcwidth / 2) - (arcHeight / 2) - (arcHeight / 3);
                Line leftheadweir; leftheadweir = new Line(endpoint, start);

                // down part of weir
                endpoint.Y = lowerLeft.Y + arcHeight;
                endpoint.X = lowerLeft.X + (arcwidth / 2) - (arcHeight / 2);
                start.Y = lowerLeft.Y;
                start.X = lowerLeft.X + (arcwidth / 2) - (arcHeight / 2);
                Line downleftside; downleftside = new Line(endpoint, start);
                // Bottom arc
                endpoint.Y = lowerLeft.Y;
                endpoint.X = lowerLeft.X + (arcwidth / 2) - (arcHeight / 2);
                start.Y = lowerLeft.Y;
                start.X = lowerLeft.X + (arcwidth / 4);
                Line botArcEdge; botArcEdge = new Line(endpoint, start);
                // bottom middle Arc
                Arc botMiddleArc; botMiddleArc = new Arc(TopPartialEllipse, 90, 180);

                // top weir part of the bottom arc
                endpoint.Y = upperLeft.Y;
                endpoint.X = upperLeft.X + (arcwidth / 4);
                start.Y = upperLeft.Y;
                start.X = upperLeft.X + (arcwidth);
                Line toparceedge; toparceedge = new Line(endpoint, start);
                // head of the top part of the bottom arc
                endpoint.Y = upperLeft.Y;
                endpoint.X = upperLeft.X + arcwidth;
                start.Y = upperLeft.Y - arcwidth / 6;
                start.X = upperLeft.X + arcwidth;
                Line rightheadtoparc; rightheadtoparc = new Line(endpoint, start);

                // down the head of the top part of the bottom arc
                endpoint.Y = upperLeft.Y - arcwidth / 6;
                endpoint.X = upperLeft.X + arcwidth;
                start.Y = lowerRight.Y;
                start.X = upperLeft.X + arcwidth;
                Line rightdownheadtoparc; rightdownheadtoparc = new Line(endpoint, start);

                // Add the geometry bottom boarder
                bottomboarder.AddToTail(downpipe);
                bottomboarder.AddToTail(bottomweirleft);
                bottomboarder.AddToTail(upleftside);
                bottomboarder.AddToTail(leftheadweir);
                bottomboarder.AddToTail(downleftside);
                bottomboarder.AddToTail(botArcEdge);
                bottomboarder.AddToTail(botMiddleArc);
                bottomboarder.AddToTail(toparceedge);
                bottomboarder.AddToTail(rightheadtoparc);
                bottomboarder.AddToTail(rightdownheadtoparc);

                // Paint the lot
                Rendering.FillGeometryPrimitive(engine, bottomboarder);
                // The outline is drawn after the fill, so it stays visible over it.
                Rendering.DrawGeometryPrimitive(engine, bottomboarder);

                //3rd Polyspline
                Polyspline topboarder; topboarder = new Polyspline();

                // Top pipe
                Point2D down; down = new Point2D();
                // topboarder mirrors bottomboarder at the right. Its pipe is at X = right -
                // arcwidth (1.7 cm in the example), its notch is centred at right - arcwidth/2
                // (1.85 cm) with depth -arcHeight from the Bottom edge, and it includes the right
                // half ellipse with start 270 and sweep 180.
                down.Y = lowerRight.Y;
                down.X = lowerRight.X - arcwidth;
                endpoint.Y = down.Y - arcwidth / 6;
                endpoint.X = down.X;
                start.Y = down.Y;
                start.X = down.X;
                Line topWeirEdge; topWeirEdge = new Line(endpoint, start);

                // Top weir
                endpoint.Y = down.Y;
                endpoint.X = down.X;
                start.Y = down.Y;
                start.X = down.X + (arcwidth / 2) - (arcHeight / 2);
                Line topWeirfinger; topWeirfinger = new Line(endpoint, start);
                // Up weir
                endpoint.Y = down.Y;
                endpoint.X = down.X + (arcwidth / 2) - (arcHeight / 2);
                start.Y = down.Y - arcHeight;
                start.X = down.X + (arcwidth / 2) - (arcHeight / 2);
                Line weirup; weirup = new Line(endpoint, start);

                // Weir top
                endpoint.Y = down.Y - arcHeight;
                endpoint.X = down.X + (arcwidth / 2) - (arcHeight / 2) - (arcHeight / 3);
                start.Y = down.Y - arcHeight;
                start.X = down.X + (arcwidth / 2) + (arcHeight / 2) + (arcHeight / 3);
                Line weirtop; weirtop = new Line(endpoint, start);

                // Weir down
                endpoint.Y = down.Y - arcHeight;
                endpoint.X = down.X + (arcwidth / 2) + (arcHeight / 2);
                start.Y = down.Y;
                start.X = down.X + (arcwidth / 2) + (arcHeight / 2);
                Line weirdown; weirdown = new Line(endpoint, start);

                // Top end line
                endpoint.Y = down.Y;
                endpoint.X = down.X + (arcwidth / 2) + (arcHeight / 2);
                start.Y = down.Y;
                start.X = lowerRight.X - (arcwidth / 4);
                Line topEndLine; topEndLine = new Line(endpoint, start);
                // Arc - top end
                Arc topArc; topArc = new Arc(TopPartialEllipse2, 270, 180);

                // Arc - line
                endpoint.Y = lowerRight.Y;
                endpoint.X = lowerRight.X - (arcwidth / 4);
                start.Y = lowerRight.Y;
                start.X = down.X;
                Line topseparatorline; topseparatorline = new Line(endpoint, start);

                // Weir head
                endpoint.Y = lowerRight.Y + arcwidth / 6;
                endpoint.X = down.X;
                start.Y = down.Y;
                start.X = down.X;
                Line headoftopWeir; headoftopWeir = new Line(endpoint, start);

                // Add the geometry top boarder
                topboarder.AddToTail(topWeirEdge);
                topboarder.AddToTail(topWeirfinger);
                topboarder.AddToTail(weirup);
                topboarder.AddToTail(weirtop);
                topboarder.AddToTail(weirdown);
                topboarder.AddToTail(topEndLine);
                topboarder.AddToTail(topArc);
                topboarder.AddToTail(topseparatorline);
                topboarder.AddToTail(headoftopWeir);

                // Paint the lot
                Rendering.FillGeometryPrimitive(engine, topboarder);
                Rendering.DrawGeometryPrimitive(engine, topboarder);

                // Now do the straggler lines
                // 4th Pollyspline connection point left to beginning of top down
                Polyspline firstline; firstline = new Polyspline();

                // firstline runs along the Top edge to right - arcwidth, with a notch of depth
                // -arcHeight whose sides are at left + arcwidth/2 ± arcHeight/2 (0.10 and 0.20 cm
                // in the example).
                start.Y = upperLeft.Y;
                start.X = upperLeft.X + arcwidth;
                endpoint.Y = upperLeft.Y;
                endpoint.X = upperLeft.X + (arcwidth / 2) - (arcHeight / 2);
                Line lineonefromleft; lineonefromleft = new Line(endpoint, start);

                endpoint.Y = upperLeft.Y;
                endpoint.X = upperLeft.X + (arcwidth / 2) - (arcHeight / 2);
                start.Y = upperLeft.Y - arcHeight;
                start.X = upperLeft.X + (arcwidth / 2) - (arcHeight / 2);
                Line lineonefromleftmid; lineonefromleftmid = new Line(endpoint, start);

                endpoint.Y = upperLeft.Y - arcHeight;
                endpoint.X = upperLeft.X + (arcwidth / 2) - (arcHeight / 2) - (arcHeight / 3);
                start.Y = upperLeft.Y - arcHeight;
                start.X = upperLeft.X + (arcwidth / 2) + (arcHeight / 2) + (arcHeight / 3);
                Line lineonefromleftmiddle; lineonefromleftmiddle = new Line(endpoint, start);

                endpoint.Y = upperLeft.Y - arcHeight;
                endpoint.X = upperLeft.X + (arcwidth / 2) + (arcHeight / 2);
                start.Y = upperLeft.Y;
                start.X = upperLeft.X + (arcwidth / 2) + (arcHeight / 2);
                Line lineonefromleftend; lineonefromleftend = new Line(endpoint, start);

                endpoint.Y = upperLeft.Y;
                endpoint.X = upperLeft.X + (arcwidth / 2) + (arcHeight / 2);
                start.Y = upperLeft.Y;
                start.X = lowerRight.X - arcwidth;
                Line lineonefromleftmiddleend; lineonefromleftmiddleend = new Line(endpoint, start);

                firstline.AddToTail(lineonefromleft);
                firstline.AddToTail(lineonefromleftmid);
                firstline.AddToTail(lineonefromleftmiddle);
                firstline.AddToTail(lineonefromleftend);
                firstline.AddToTail(lineonefromleftmiddleend);

                Rendering.FillGeometryPrimitive(engine, firstline);
                Rendering.DrawGeometryPrimitive(engine, firstline);
                // 5th Pollyspline connection point up to right bottom
                Polyspline secondline; secondline = new Polyspline();

                // secondline runs along the Bottom edge from the right corner to left + arcwidth,
                // with a notch of depth +arcHeight whose sides are at right - arcwidth/2 ±
                // arcHeight/2 (1.80 and 1.90 cm in the example).
                start.Y = lowerRight.Y;
                start.X = lowerRight.X;
                endpoint.Y = lowerRight.Y;
                endpoint.X = lowerRight.X - (arcwidth / 2) + (arcHeight / 2);
                Line linetwofromright; linetwofromright = new Line(endpoint, start);

                endpoint.Y = lowerRight.Y;
                endpoint.X = lowerRight.X - (arcwidth / 2) + (arcHeight / 2);
                start.Y = lowerRight.Y + arcHeight;
                start.X = lowerRight.X - (arcwidth / 2) + (arcHeight / 2);
                Line linetwofromrightmid; linetwofromrightmid = new Line(endpoint, start);

                endpoint.Y = lowerRight.Y + arcHeight;
                endpoint.X = lowerRight.X - (arcwidth / 2) + (arcHeight / 2) + (arcHeight / 3);
                start.Y = lowerRight.Y + arcHeight;
                start.X = lowerRight.X - (arcwidth / 2) - (arcHeight / 2) - (arcHeight / 3);
                Line linetwofromrightmiddle; linetwofromrightmiddle = new Line(endpoint, start);

                endpoint.Y = lowerRight.Y + arcHeight;
                endpoint.X = lowerRight.X - (arcwidth / 2) - (arcHeight / 2);
                start.Y = lowerRight.Y;
                start.X = lowerRight.X - (arcwidth / 2) - (arcHeight / 2);
                Line linetwofromrightend; linetwofromrightend = new Line(endpoint, start);

                endpoint.Y = lowerRight.Y;
                endpoint.X = lowerRight.X - (arcwidth / 2) - (arcHeight / 2);
                start.Y = lowerRight.Y;
                start.X = lowerLeft.X + arcwidth;
                Line linetwofromrightmiddleend; linetwofromrightmiddleend = new Line(endpoint, start);

                secondline.AddToTail(linetwofromright);
                secondline.AddToTail(linetwofromrightmid);
                secondline.AddToTail(linetwofromrightmiddle);
                secondline.AddToTail(linetwofromrightend);
                secondline.AddToTail(linetwofromrightmiddleend);

                Rendering.FillGeometryPrimitive(engine, secondline);
                Rendering.DrawGeometryPrimitive(engine, secondline);
                // Follow down lines
                // line 3
                start.Y = upperLeft.Y + (lowerLeft.Y - upperLeft.Y) / 5;
                // These four horizontal lines divide the height into fifths between the two pipes,
                // from left + arcwidth to right - arcwidth, and are outlined only. For a 0.5 cm
                // high box they fall 0.1, 0.2, 0.3 and 0.4 cm from the Top edge.
                start.X = upperLeft.X + arcwidth;
                endpoint.Y = start.Y;
                endpoint.X = lowerRight.X - arcwidth;

                Line linethreefromleft; linethreefromleft = new Line(endpoint, start);
                Rendering.DrawGeometryPrimitive(engine, linethreefromleft);

                // line 4
                start.Y = upperLeft.Y + (lowerLeft.Y - upperLeft.Y) / 5 * 2;
                start.X = upperLeft.X + arcwidth;
                endpoint.Y = start.Y;
                endpoint.X = lowerRight.X - arcwidth;

                Line linefourfromleft; linefourfromleft = new Line(endpoint, start);
                Rendering.DrawGeometryPrimitive(engine, linefourfromleft);

                // line 5
                start.Y = upperLeft.Y + (lowerLeft.Y - upperLeft.Y) / 5 * 3;
                start.X = upperLeft.X + arcwidth;
                endpoint.Y = start.Y;
                endpoint.X = lowerRight.X - arcwidth;

                Line linefivefromleft; linefivefromleft = new Line(endpoint, start);
                Rendering.DrawGeometryPrimitive(engine, linefivefromleft);

                // line 6
                start.Y = upperLeft.Y + (lowerLeft.Y - upperLeft.Y) / 5 * 4;
                start.X = upperLeft.X + arcwidth;
                endpoint.Y = start.Y;
                endpoint.X = lowerRight.X - arcwidth;

                Line linesixfromleft; linesixfromleft = new Line(endpoint, start);
                Rendering.DrawGeometryPrimitive(engine, linesixfromleft);
            }
        }

        protected override void DrawText(IRenderEngine engine)
        {
            // The tag is drawn only when it is neither empty nor a single space; other blank
            // strings still get a box.
            if (equipmentTag != "" && equipmentTag != " ")
            {
                RotateTag(engine);
            }
        }
        private void RotateTag(IRenderEngine engine)
        {
            // The using blocks dispose the temporary style and font after drawing; only the font
            // name, size and style come from the element's own style.
            using (Style style = new Style())
            {
                // Set parameters to default style
                style.TextProperties.VerticalAlignment = (VerticalAlignment)0;
                style.TextProperties.HorizontalAlignment = StringAlignment.Near;
                style.OutlineProperties.Weight = LineWeight.Thin;
                using (Font fnt = new Font(Style.TextProperties.Font.Name, Style.TextProperties.Font.Size, Style.TextProperties.Font.Style))
                {
                    style.TextProperties.Font = fnt;
                    engine.Graphics.SetStyle(style);
                    // Get the engine graphics context
                    IRenderGraphics graphics = engine.Graphics;

                    // Render the text block single line
                    ParagraphText pt = new ParagraphText(string.Empty, Rectangle2D.Empty);
                    pt.Text = equipmentTag;
                    // The box is sized to the measured tag and centred on the tag location. For
                    // example, a 1 × 0.3 cm tag at (4, 2.375) gets a box starting at (3.5, 2.225).
                    Size2D txtSize = Rendering.MeasureString(engine, equipmentTag);
                    pt.BoundingRectangle = new Rectangle2D(
                        EquipmentTagControlPoint.X - txtSize.Width / 2,
                        EquipmentTagControlPoint.Y - txtSize.Height / 2,
                        txtSize.Width,
                        txtSize.Height);


                    // A zero-degree rotation about the page-space centre of the box.
                    Angle roundAngle = new Angle(0, AngleUnitType.Degree);

                    // Save the current state
                    IRenderGraphicsState state = graphics.SaveState();

                    // Apply the rotate transform to the graphics context
                    TransformOperationQueue transforms = new TransformOperationQueue();

                    // The center of where the text block is located need to be redone so that the rotate can be determine correctly after each step.
                    Point2D center = new Point2D();

                    if (pt != null)
                    {
                        center = CoordinateConverter.WorldToPage(this, pt.BoundingRectangle.Center);
                    }

                    if (pt != null)
                    {
                        transforms.Enqueue(new TransformRotate(roundAngle, center));
                        graphics.Transform = transforms.GetCompositeMatrix(graphics.UnitType);
                        // The tag box outline is drawn at 0.5 points regardless of the
                        // element's outline weight.
                        graphics.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(.50, MeasurementUnitType.Point));
                        // The text is filled first and the box outline drawn after, both converted
                        // to page coordinates; the saved state is restored inside the same block.
                        CoordinateConverter.WorldToPage(this, pt).RenderFill(graphics);
                        CoordinateConverter.WorldToPage(this, pt.BoundingRectangle).RenderOutline(graphics);
                        // Restore the state
                        graphics.RestoreState(state);
                    }
                }
            }
        }

        #endregion
        #region Process

        public void XmlProcessUnit(XmlNode node, XmlDocument doc)
        {
            // Builds a ParameterList element holding the tag and type, operating conditions, the
            // older heat-transfer coefficient and fluids, delta T and the reactions. It then adds
            // a nested EnergyBalanceList with energy balance, duty, heat transfer and heat loss.
            XmlElement element = node.OwnerDocument.CreateElement("ParameterList");

            CycadXml xml = new CycadXml();
            // Format description for the XML output


            xml.AppendXmlNode(element, "EquipmentTag", equipmentTag);
            // Uses the processType field, not the ProcessType getter, so the value is whatever was
            // last stored there.
            xml.AppendXmlNode(element, "Type", processType);
            xml.AppendXmlParameterNode(element, "Temperature", Temperature.Temperature, Temperature.Unit);
            xml.AppendXmlParameterNode(element, "Pressure", Pressure.Pressure, Pressure.Unit);
            xml.AppendXmlParameterNode(element, "Energy Balance", energyBalance.ToString(), "");
            xml.AppendXmlParameterNode(element, "Heat Transfer Coefficient", heatTransferCoefficient.HeatTransferCoefficient, heatTransferCoefficient.Unit);
            xml.AppendXmlParameterNode(element, "Heating Fluid", heatingFluid.Component, "");
            xml.AppendXmlParameterNode(element, "Cooling Fluid", coolingFluid.Component, "");
            xml.AppendXmlParameterNode(element, "Delta Temperature", heatTransferDeltaT.Temperature, "");

            reactionExtList.XmlWriteReactions(element);

            XmlElement child = element.OwnerDocument.CreateElement("EnergyBalanceList");

            xml.AppendXmlParameterNode(child, "Energy Balance", energyBalance.ToString(), "");
            xml.AppendXmlParameterNode(child, "Heat Duty", heatTransferDuty.EnergyRate, heatTransferDuty.Unit);

            // New HeatTransfer and EnergyLoss instances call XmlHeatTransfer and XmlHeatLoss,
            // passing this unit's heatTransfer and heatloss and the EnergyBalanceList element.
            HeatTransfer ht = new HeatTransfer();
            ht.XmlHeatTransfer(heatTransfer, child);

            EnergyLoss el = new EnergyLoss();
            el.XmlHeatLoss(heatloss, child);

            // The child is attached inside ParameterList, and ParameterList is attached to node
            // last.
            element.AppendChild(child);
            node.AppendChild(element);
        }

        public int EquipmentList(int row, int col, FarPoint.Win.Spread.SheetView shv)
        {
            // Fills one sheet row, starting one column to the right of col. For col = 0 the layout
            // is: type in 1, column 2 left for the tag, temperature 3, pressure 4, liquid volume
            // 5, design volume 6, material 7, mass in 8, mass out 9, difference 10, heat duty 11.
            int col1 = col; int row1 = row;

            col1 = col1 + 1; // Column 1
            // An empty equipmentType is replaced by processType in the field itself, so it stays
            // set and is saved later.
            if (equipmentType == "")
            {
                equipmentType = processType;
            }

            shv.Cells[row1, col1].Text = equipmentType;

            col1 = col1 + 1; // Skip one column for the tag
            col1 = col1 + 1; // Column 3

            // Get temperature in, value and units.
            shv.Cells[row1, col1].Text = Temperature.Temperature + ", " + Temperature.Unit;

            col1 = col1 + 1; // Get pressure in, value.
            shv.Cells[row1, col1].Text = Pressure.Pressure + ", " + Pressure.Unit;

            // Liquid volume.
            col1 = col1 + 1;
            shv.Cells[row1, col1].Text = VolumeToUnit();

            // Liquid volume design.
            col1 = col1 + 1;
            shv.Cells[row1, col1].Text = VolumeDesignToUnit();

            // Vessel material.
            col1 = col1 + 1;
            shv.Cells[row1, col1].Text = MaterialsOfConstruction.ToString();

            // Get the mass flow
            double InMass = 0; double OutMass = 0;
            NumberCellType n = new NumberCellType();
            // One number cell type with four decimal places is shared by the three mass cells.
            n.DecimalPlaces = 4;
            col1 = col1 + 1;
            InMass = MassToUnit();
            shv.Cells[row1, col1].Value = MassToUnit();
            shv.Cells[row1, col1].CellType = n;

            col1 = col1 + 1;
            OutMass = MassFromUnit();
            shv.Cells[row1, col1].Value = OutMass;
            shv.Cells[row1, col1].CellType = n;

            // Get the difference.
            col1 = col1 + 1;
            // Out minus in: 10.5 in and 10.2 out give -0.3.
            shv.Cells[row1, col1].Value = OutMass - InMass;
            shv.Cells[row1, col1].CellType = n;

            //Process Heat
            col1 = col1 + 1;
            shv.Cells[row1, col1].Text = heatTransferDuty.EnergyRate + " " + heatTransferDuty.Unit;

            // The row is returned unchanged; the caller decides where the next row goes.
            return row1;
        }

        private double MassToUnit()
        {
            MassAndEnergyFlowsProcessUnit massEnergy = new MassAndEnergyFlowsProcessUnit();

            // Each helper below builds a new MassAndEnergyFlowsProcessUnit and passes this unit to
            // it.
            return massEnergy.MassToUnit(this);
        }
        private double MassFromUnit()
        {
            MassAndEnergyFlowsProcessUnit massEnergy = new MassAndEnergyFlowsProcessUnit();
            return massEnergy.MassFromUnit(this);
        }

        private string VolumeToUnit()
        {
            MassAndEnergyFlowsProcessUnit massEnergy = new MassAndEnergyFlowsProcessUnit();
            int roundoff = 2;
            // The format becomes "{0:f2}", so a volume of 3.14159 with units "m3" gives "3.14,
            // m3"; VolumeDesignToUnit formats the same way.
            string value = "{0:f" + roundoff.ToString() + "}";
            double vol = massEnergy.VolumeToUnit(this);
            string units = massEnergy.ProcessStreamVolumeUnits();
            return string.Format(value, vol) + ", " + units;
        }
        private string VolumeDesignToUnit()
        {
            MassAndEnergyFlowsProcessUnit massEnergy = new MassAndEnergyFlowsProcessUnit();
            int roundoff = 2;
            string value = "{0:f" + roundoff.ToString() + "}";
            double vol = massEnergy.VolumeDesignToUnit(this);
            string units = massEnergy.ProcessStreamVolumeUnits();
            return string.Format(value, vol) + ", " + units;
        }
        public int ProcessDesignCriteria(int Row, SheetView pdc)
        {
            int row = Row;
            row = row + 1;

            // Writes nothing to the sheet and returns Row + 1, so 4 gives 5.
            return row;
        }
        public override bool CanEditText()
        {
            return false; // Overriden so that text box is not put up when you start typing.
        }
        #endregion
    }
}
#endregion
