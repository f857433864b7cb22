/*
 * Models a surface condensor as a diagram element. It holds operating conditions, energy balance,
 * reaction and equipment data, draws a horizontal or vertical vessel with a movable equipment tag,
 * and writes its data to XML and to spreadsheet sheets. Property values live in private fields,
 * which SerializeObjectInfo and DeserializeObjectInfo write and read in one fixed order and which
 * CloneInternals copies onto a new instance. When the element is added to a diagram,
 * OnAddToDiagram adds its six connection points, places the tag below the body and positions the
 * points for the current orientation. After that, each size or position change moves the tag by
 * its stored offset from the centre. The tag's control point, the element point callbacks and
 * DrawText all read or write pTagControlPointLocation.
 */
namespace DorvoTec
{
	#region Using directives

	using System;
	using System.Collections;
	using System.ComponentModel;
    using System.Xml;
    using System.Xml.XPath;

	using IxdaLio.CycadDOM;
    using IxdaLio.CycadDOM.Design;
	using IxdaLio.CycadDOM.Measurement;
	using IxdaLio.CycadDOM.Geometry2D;
	using IxdaLio.Serialization;
    using IxdaLio.CycadDOM.Library;
    using System.ComponentModel.Design;
    using System.Drawing;
    using System.ComponentModel.Design.Serialization;
    using System.Drawing.Design;

    using System.Collections.Generic;
    using System.Linq;
    using FarPoint.Win.Spread;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
	#endregion

    /// <summary>
    /// Represents a Surface Condensor
    /// </summary>
    [Serializable]
	[CustomElementType("CondensorSurface", "Jordan", "Old Library")]
    [System.ComponentModel.Description("CondensorSurface")]
    [CycadElementAttribute("Process Unit")]
    [TypeConverter(typeof(CycadElementTypeConverter))]
    public class CondensorSurface : Custom2DElement, IProcessUnit, IReactor, IDesignPointContainer, IProcessUnitResults, IProcessUnitResultsExtended
    {
        #region Fields and constructors

        /// <summary>
        /// Set and returned as is by ReactionSingle; it takes no part in serialization, cloning or
        /// the XML and sheet output below.
        /// </summary>
        private Reaction reactionSingle = null;
        private bool active = true;
        /// <summary>
        /// Fixed text returned by Reactions, which has no setter, so it is never reassigned.
        /// </summary>
        private string reactions = "Reactions";
        private ArrayList reactionList = new ArrayList();
        private ReactionExtList reactionExtList = new ReactionExtList();
        /// <summary>
        /// OnAddToDiagram hands this same list object to designpt. If it is replaced through
        /// ComponentsList afterwards, the design point keeps the earlier list until the element is
        /// added to a diagram again.
        /// </summary>
        private ArrayList componentsList = new ArrayList();
        private ArrayList selectedList = new ArrayList();
        private TemperatureAndUnit temperature = new TemperatureAndUnit();
        private PressureAndUnit pressure = new PressureAndUnit();
        private eEnergyBalance energyBalance = eEnergyBalance.Isothermal;
        private HeatTransferAndUnit heatTransferCoefficient = new HeatTransferAndUnit();
        /// <summary>
        /// Created in the public constructor with this element as owner; it isn't serialized or
        /// cloned here.
        /// </summary>
        private ConnectionPointCollection heatTransferPoints = null;
        private eReactorModel reactorModel = eReactorModel.Extent;
        private EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit();
        private eVesselMaterialsOfConstruction materialsOfConstruction = eVesselMaterialsOfConstruction.MildSteel;
        /// <summary>
        /// Yellow tag marker, made lazily by BuildControlPoints and recognised by reference in
        /// every element point callback below.
        /// </summary>
        private ControlPoint pTagControlPoint = null;
        /// <summary>
        /// Tag position relative to BoundingRectangle.Center. OnAddToDiagram treats (0, 0) as "not
        /// placed yet" and then drops the tag below the body.
        /// </summary>
        private IxdaLio.CycadDOM.Geometry2D.Point2D pTagControlPointOffset;
        /// <summary>
        /// Absolute tag position, defaulting to (0.5, 0.5) in UnitsPer16mm; DrawText centres the
        /// tag here. It is the only tag value that is serialized, and the offset is rebuilt from it
        /// on load.
        /// </summary>
        private IxdaLio.CycadDOM.Geometry2D.Point2D pTagControlPointLocation = new IxdaLio.CycadDOM.Geometry2D.Point2D(0.5, 0.5, IxdaLio.CycadDOM.Measurement.MeasurementUnitType.UnitsPer16mm);
        private eVesselOrientation vesselOrientation = eVesselOrientation.Horizontal;
        private EnergyLoss heatloss = new EnergyLoss();
        private HeatTransfer heatTransfer = new HeatTransfer();
        private eCondensorModel condensorModel = eCondensorModel.CondensationRate;
        private MassFlowAndUnit condensationRate = new MassFlowAndUnit();
        /// <summary>
        /// Process and heat transfer connection points. The position types given here are replaced
        /// by PositionConnectionPoints when the element is added to a diagram, according to the
        /// vessel orientation at that moment.
        /// </summary>
        private ConnectionPoint gasIn = new IxdaLio.CycadDOM.ConnectionPoint(IxdaLio.CycadDOM.ConnectionPointType.Inlet, IxdaLio.CycadDOM.ElementPointPositionType.TopCenter, "Gas In");
        private ConnectionPoint gasOut = new IxdaLio.CycadDOM.ConnectionPoint(ConnectionPointType.Outlet, IxdaLio.CycadDOM.ElementPointPositionType.TopLeft, "Gas Out");
        private ConnectionPoint condensate = new IxdaLio.CycadDOM.ConnectionPoint(ConnectionPointType.Outlet, IxdaLio.CycadDOM.ElementPointPositionType.TopRight, "Condensate");
        private HeatTransferPoint heatTransferPtIn = new HeatTransferPoint(IxdaLio.CycadDOM.ConnectionPointType.Inlet, IxdaLio.CycadDOM.ElementPointPositionType.CenterOutside, "Heat Transfer Inlet");
        private HeatTransferPoint heatTransferPtOut = new HeatTransferPoint(IxdaLio.CycadDOM.ConnectionPointType.Outlet, IxdaLio.CycadDOM.ElementPointPositionType.TopRight, "Heat Transfer Outlet");
        /// <summary>
        /// Added to designPoints in the public constructor and to ConnectionPoints in
        /// OnAddToDiagram, so the same object sits in both collections. PositionConnectionPoints
        /// leaves its position alone.
        /// </summary>
        private DesignPoint designpt = new DesignPoint(IxdaLio.CycadDOM.ConnectionPointType.Inlet, IxdaLio.CycadDOM.ElementPointPositionType.RightSideMiddle, "Design Point");
        private ConnectionPointCollection designPoints = null;
        /// <summary>
        /// Stays -1 until assigned; the property grid shows it read-only.
        /// </summary>
        private int processUnitID = -1;
        private string processType = "";
        private string equipmentTag = "";
        private string equipmentDescription = "";
        private string equipmentType = "";
        private eDesignMode designMode = eDesignMode.Design;
        private int numberOf = 1;

        /// <summary>
        /// Empty constructor of the element
        /// </summary>
        public CondensorSurface()
		{
			// Half-point outline for the vessel walls drawn by DrawShape.
			LineWeight wallWeight = new LineWeight(new MeasurementUnit(0.5, MeasurementUnitType.Points));
            Style.OutlineProperties.Weight = wallWeight;
            // Only this constructor fills the two collections. An instance made by the archive
            // constructor runs just the field initializers, so there designPoints and
            // heatTransferPoints stay null.
            heatTransferPoints = new ConnectionPointCollection(this);
            designPoints = new ConnectionPointCollection(this);
            // A collection created on the line above is empty, so the design point is added here
            // as its first member.
            if (this.DesignPoints.Count == 0)
            {
                designPoints.Add(designpt);
            }
        }

		/// <summary>
		/// Deserialize the custom element
		/// </summary>
		/// <param name="archive">The archive to be deserialized</param>
		[Description("Constructor.")]
		protected CondensorSurface(StructuredDeserializationArchive archive) : base(archive)
		{}
		#endregion

		#region Serialization

		/// <summary>
		/// Serializes the object info part for the element.
		/// </summary>
		/// <param name="archive">Structured serialization archive to be used for serialization.</param>
        [Description("Serializes the object info part for the element.")]
        protected override void SerializeObjectInfo(IxdaLio.Serialization.StructuredSerializationArchive archive)
        {
            // Base data goes first. DeserializeObjectInfo reads the same items in the same
            // sequence, so any field added here has to be read at the matching place, and it must
            // sit behind a raised version.
            base.SerializeObjectInfo(archive);
            // The reader compares this version against fixed thresholds to decide which trailing
            // fields exist, so it has to rise whenever the layout below changes.
            archive.WriteVersion(2, 0, 0, 7);       // 2.0.0.7 21/09/2015 added active
            archive.WriteObject(reactionExtList);   // 2.0.0.0 02/06/2011 added reaction Name

            // From here the order is fixed and mirrored one for one by the reader. Enums are
            // stored as Int32 values, so reordering or renumbering enum members would change the
            // meaning of stored files.
            archive.WriteObject(temperature);
            archive.WriteObject(pressure);
            archive.Write((Int32)energyBalance);
            archive.Write((Int32)this.reactorModel);
            archive.Write((Int32)this.designMode);
            archive.Write(processUnitID); // 03/02/2009 Added ProcessUnitID
            archive.Write(equipmentTag); // 03/02/2009 Added Equipment
            archive.Write(equipmentDescription);
            archive.Write(processType);
            archive.WriteObject(heatTransferCoefficient);
            archive.WriteObject(heatTransferDuty);
            archive.Write((Int32)materialsOfConstruction);
            // Only the tag's absolute location is stored; the reader derives the offset from it.
            IxdaLio.CycadDOM.DomSerializationHelper.WritePoint2D(archive, pTagControlPointLocation);
            archive.WriteObject(heatloss);
            archive.WriteObject(heatTransfer);
            archive.Write((Int32)vesselOrientation);
            archive.Write((Int32)condensorModel);
            // The last four items are the later additions. The reader reads each one only when the
            // archive version is newer than the threshold it was added after.
            archive.WriteObject(condensationRate);  // 1.0.3
            archive.Write(numberOf);                // 1.0.4
            archive.Write(equipmentType);           // 1.0.5
            archive.Write(active);                  // 1.0.6
        }

        /// <summary>
        /// Deserializes the object info part for the element.
        /// </summary>
        /// <param name="archive">Structured deserialization archive to be used for
        /// deserialization.</param>
        [Description("Deserializes the object info part for the element.")]
        protected override void DeserializeObjectInfo(IxdaLio.Serialization.StructuredDeserializationArchive archive)
        {
            base.DeserializeObjectInfo(archive);
            // The returned value is the version the archive was written with, not the one passed
            // in; it drives every optional read below.
            int version = archive.ReadVersion(2, 0, 0, 7); // 2.0.0.7 21/09/2015 added active
            if (version < IxdaLio.Serialization.DottedVersion.BuildVersion(2, 0, 0, 0))
            {
                int numberOfReactions = archive.ReadInt32();  // 2.0.0.0 02/06/2011 serialise reactions as a list to enable
                for (int i = 0; i < numberOfReactions; ++i)  // 2.0.0.0 02/06/2011 to enable species to appear on the
                {                                              // 2.0.0.0 02/06/2011 documentation area more than once.
                   reactionExtList.ReactionList.Add(archive.ReadObject() as Reaction);
                }
            }
            else
            {
               // The stored list replaces the initializer's instance; the "as" cast yields null if
               // the stored object is of another type.
               reactionExtList = archive.ReadObject() as ReactionExtList;
            }

            // The "as" casts below give null instead of throwing when a stored object has another
            // type.
            temperature = archive.ReadObject() as TemperatureAndUnit;
            pressure = archive.ReadObject() as PressureAndUnit;
            // Stored Int32 values are cast straight back to the enums without range checks, so a
            // number the enum doesn't define is kept as an unnamed value.
            energyBalance = (eEnergyBalance)archive.ReadInt32();
            reactorModel = (eReactorModel)archive.ReadInt32();
            designMode = (eDesignMode)archive.ReadInt32();
            processUnitID = archive.ReadInt32(); // Added 03/02/2009
            equipmentTag = archive.ReadString(); // Added 03/02/2009
            equipmentDescription = archive.ReadString();                                       // 1.0.2
            processType = archive.ReadString();
            heatTransferCoefficient = archive.ReadObject() as HeatTransferAndUnit;
            heatTransferDuty = archive.ReadObject() as EnergyRateAndUnit;
            materialsOfConstruction = (eVesselMaterialsOfConstruction)archive.ReadInt32();
            pTagControlPointLocation = IxdaLio.CycadDOM.DomSerializationHelper.ReadPoint2D(archive);
            // The tag's offset is not written: it is taken back from the place read, from the
            // centre OnSizePositionChanged places it from.
            pTagControlPointOffset = new Point2D(pTagControlPointLocation - BoundingRectangle.Center);
            heatloss = archive.ReadObject() as EnergyLoss;
            heatTransfer = archive.ReadObject() as HeatTransfer;
            vesselOrientation = (eVesselOrientation)archive.ReadInt32();
            condensorModel = (eCondensorModel)archive.ReadInt32();
            if (version > IxdaLio.Serialization.DottedVersion.BuildVersion(1, 0, 0, 3))                                 // 1.0.3
            {
                condensationRate = archive.ReadObject() as MassFlowAndUnit;
            }
            if (version > IxdaLio.Serialization.DottedVersion.BuildVersion(1, 0, 0, 4))                                 // 1.0.4
            {
                numberOf = archive.ReadInt32();
            }
            if (version > IxdaLio.Serialization.DottedVersion.BuildVersion(1, 0, 0, 5))                                 // 1.0.5
            {
                equipmentType = archive.ReadString();
            }
            if (version > IxdaLio.Serialization.DottedVersion.BuildVersion(2, 0, 0, 6))                                 // 2.0.0.7
            {
                active = archive.ReadBoolean();
            }
            // Re-points each field at the matching object in ConnectionPoints, so later changes
            // such as PositionConnectionPoints act on the points the element actually holds. Heat
            // transfer points match by type and direction, the design point by type, and process
            // points by name. If nothing matches, the field keeps the initializer's object; if
            // several match, the last one wins.
            foreach (ConnectionPoint item in ConnectionPoints)
            {
                if (item is HeatTransferPoint)
                {
                    if (item.Type == ConnectionPointType.Inlet)
                    {
                        heatTransferPtIn = (HeatTransferPoint)item;
                    }
                    if (item.Type == ConnectionPointType.Outlet)
                    {
                        heatTransferPtOut = (HeatTransferPoint)item;
                    }
                }
                if (item is DesignPoint) designpt = (DesignPoint)item;
                if (item.Name == "Condensate") condensate = item;
                if (item.Name == "Gas In") gasIn = item;
                if (item.Name == "Gas Out") gasOut = item;

            }
        }

		#endregion

		#region Cloning

		/// <summary>
		/// Used to create a copy of a custom element
		/// </summary>
		/// <param name="shallowCopy">The instance of the object to be copied to</param>
		/// <param name="resetNontransferableData">if true, indicates that all data that is not meant to be transferred should be reset by the cloning operation.</param>
		protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		{
			// Call base class clone internals.
			base.CloneInternals(shallowCopy, resetNontransferableData);

			// When the target is another type, only base data is copied. Otherwise the reaction
			// list, unit-value objects and style are given their Clone() results, and enums,
			// strings and the tag location and offset are assigned directly. Assigning through the
			// public setters raises their change events on the copy.
			if (!(shallowCopy is CondensorSurface))
			{
				// Must be the same type.
				return;
			}
            ((shallowCopy as CondensorSurface).reactionExtList) = (DorvoTec.ReactionExtList)this.reactionExtList.Clone();
            (shallowCopy as CondensorSurface).Temperature = (TemperatureAndUnit)this.Temperature.Clone();
            (shallowCopy as CondensorSurface).Pressure = (PressureAndUnit)this.Pressure.Clone();
            (shallowCopy as CondensorSurface).EnergyBalance = this.energyBalance;
            (shallowCopy as CondensorSurface).ReactorModel = this.reactorModel;
            (shallowCopy as CondensorSurface).DesignMode = this.designMode;
            (shallowCopy as CondensorSurface).EquipmentTag = this.equipmentTag;
            (shallowCopy as CondensorSurface).EquipmentDescription = this.equipmentDescription;
            (shallowCopy as CondensorSurface).ProcessType = this.processType;
            (shallowCopy as CondensorSurface).HeatTransferCoefficient = (HeatTransferAndUnit)this.heatTransferCoefficient.Clone();
            (shallowCopy as CondensorSurface).HeatTransferDuty = (EnergyRateAndUnit)this.heatTransferDuty.Clone();
            (shallowCopy as CondensorSurface).Style = (IxdaLio.CycadDOM.Style)this.Style.Clone();
            (shallowCopy as CondensorSurface).EquipmentType = this.equipmentType;
            (shallowCopy as CondensorSurface).pTagControlPointLocation = this.pTagControlPointLocation;
            (shallowCopy as CondensorSurface).pTagControlPointOffset = this.pTagControlPointOffset;
            	}
		#endregion

		#region Properties
		/// <summary>
		/// Gets the friendly type name of the element
		/// </summary>
		[Browsable(false)]
        public override string FriendlyTypeName
		{
			// Fixed name, the same for every instance.
			get { return "CondensorSurface"; }
		}

		/// <summary>
		/// Gets the description of the element.
		/// </summary>
		[Browsable(false)]
        public override string Description
		{
			get { return "CondensorSurface"; }
		}

        /// <summary>
		/// Gets/sets the visibility of the element.
		/// </summary>
		[Category("Appearance"), Description("Visibility"), Hookable(true), Recordable(true), InvalidateOnChanged(true), MergableProperty(false), CycadElement()]
        public new bool Visible
        {
            get { return base.Visible; }
            set
            {
                // The setter raises the changing and changed events and repaints only when the
                // value really differs; setting the current value does nothing. The property is
                // declared with "new" so the grid attributes above apply to it.
                if (base.Visible != value)
                {
                    this.RaisePropertyChangingEvent("Visible", false);
                    base.Visible = value;
                    Invalidate();
                    this.RaisePropertyChangedEvent("Visible", false);
                }
            }
        }
		#endregion
		/// <summary>
		/// Gets/sets the element style.
		/// </summary>
		[Category("Appearance"), Description("Style"), CycadElement()]
        public new Style Style
        {
            get { return base.Style; }
            set
            {
                // Same guard-and-notify pattern as Visible. The comparison goes through this
                // property's own getter, which returns base.Style.
                if (Style != value)
                {
                    this.RaisePropertyChangingEvent("Style", true);
                    base.Style = value;
                    Invalidate();
                    this.RaisePropertyChangedEvent("Style", true);
                }
            }
        }

		/// <summary>
		/// Gets the layers to which this element belongs.
		/// </summary>
		[Category("Appearance"), Description("Set the layer to which this drawing element belongs."), CycadElement()]
        public new ElementLayerCollection Layers
        {
            // Read-only here; layers change only through the returned collection.
            get { return base.Layers; }
        }

		/// <summary>
		/// Gets/sets the element size.
		/// </summary>
		[Category("Appearance"), Description("Size"), CycadElement()]
        public new Size2D Size
        {
            get { return base.Size; }
            set
            {
                // Repaints and notifies only on a real change.
                if (base.Size != value)
                {
                    this.RaisePropertyChangingEvent("Size", false);
                    base.Size = value;
                    Invalidate();
                    this.RaisePropertyChangedEvent("Size", false);
                }
            }
        }

		/// <summary>
		/// Gets/sets the element opacity.
		/// </summary>
		[Category("Appearance"), Description("Opacity"), CycadElement()]
        public new float Opacity
        {
            get { return base.Opacity; }
            set
            {
                if (base.Opacity != value)
                {
                    this.RaisePropertyChangingEvent("Opacity", false);
                    base.Opacity = value;
                    Invalidate();
                    this.RaisePropertyChangedEvent("Opacity", false);
                }
            }
        }

		/// <summary>
		/// Get/set the pinpoint of the element.
		/// </summary>
		[Category("Appearance"), Description("Pinpoint"), CycadElement()]
        public new IxdaLio.CycadDOM.ElementPinPoint PinPoint
        {
            get { return base.PinPoint; }
            set
            {
                if (base.PinPoint != value)
                {
                    // The event name is spelled "Pinpoint", which differs in case from the
                    // property name, so listeners that match on names must use this spelling.
                    this.RaisePropertyChangingEvent("Pinpoint", false);
                    base.PinPoint = value;
                    Invalidate();
                    this.RaisePropertyChangedEvent("Pinpoint", false);
                }
            }
        }

        #region new bits
        /// <summary>
        /// Gets/sets the heat transfer to the element.
        /// </summary>
        [Category("EnergyBalance"), CycadElement()]
        [Description("Set the information required in order to calculate the heat transfer to the equipment.")]
        public HeatTransfer HeatTransfer
        {
            get
            {
                // Reading the property switches the equipment from None to Coils, so a fresh
                // HeatTransfer shows Coils the first time it is read. Each read also calls
                // Invalidate, so the element is repainted even when nothing changed.
                if (this.heatTransfer.HeatTransferEquipment == eHeatTransferEquipment.None)
                {
                    this.heatTransfer.HeatTransferEquipment = eHeatTransferEquipment.Coils;
                }
                Invalidate();
                return heatTransfer;
            }

            set
            {
                // Events fire only when an object comparing unequal is assigned. Edits made inside
                // the object returned by the getter raise none from here.
                if (heatTransfer != value)
                {
                    this.RaisePropertyChangingEvent("HeatTransfer");
                    heatTransfer = value;
                    this.RaisePropertyChangedEvent("HeatTransfer");
                }
            }
        }

        /// <summary>
        /// Gets/sets the heat losses from the element.
        /// </summary>
        [Category("EnergyBalance"), CycadElement()]
        [Description("Sets the amount or returns the calculated amount of heat lost or gained from the environment.")]
        public EnergyLoss HeatLoss
        {
            get
            {
                return heatloss;
            }

            set
            {
                // Same rule as HeatTransfer: only assigning another object raises the events, and
                // the getter has no side effects.
                if (heatloss != value)
                {
                    this.RaisePropertyChangingEvent("HeatLoss");
                    heatloss = value;
                    this.RaisePropertyChangedEvent("HeatLoss");
                }
            }
        }
        #endregion
        /// <summary>
        /// Gets or sets the Component List.
        /// </summary>
        [Category("Process Unit"), Browsable(false)]
        public ArrayList ComponentsList
        {
            get
            {
                return componentsList;
            }

            set
            {
                // Assigns without events or repaint; see the field for how the design point shares
                // this list.
                componentsList = value;
            }
        }

        /// <summary>
        /// Gets or sets the Selected Species.
        /// </summary>
        [Browsable(false)]
        public ArrayList SelectedList
        {
            get
            {
                // Returns the field whichever branch runs, so a caller that assigned null gets
                // null back.
                if (selectedList != null)
                {
                    return selectedList;
                }
                else
                    return null;
            }
            set
            {
                if (selectedList != value)
                {
                    // The events use the name "Selected", not the property name.
                    this.RaisePropertyChangingEvent("Selected", true);
                    selectedList = value;
                    this.RaisePropertyChangedEvent("Selected", true);
                }
            }
        }

        /// <summary>
        /// Gets or sets Active.
        /// </summary>
        [CycadElement()]
        [Description("Set whether the unit is to be calculated.")]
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
                    this.RaisePropertyChangingEvent("Active");
                    active = value;
                    this.RaisePropertyChangedEvent("Active");
                }
            }
        }

        /// <summary>
        /// Gets or sets on the ProcessUnitID property.
        /// </summary>
        [Category("Process Unit"), ReadOnly(true), Description("The ProcessUnitID value, which is set automatically"), CycadElement()]
        public int ProcessUnitID
        {
            get
            {
                return processUnitID;
            }
            set
            {
                // Assigns silently, with no change events and no repaint, unlike Active.
                if (processUnitID != value)
                {
                    processUnitID = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the Process Type.
        /// </summary>
        [Category("Process Unit"), Description("Gets or sets the Process Type."), CycadElement()]
        public string ProcessType
        {
            get
            {
                // This relies on ToString returning a dotted type name such as
                // "DorvoTec.CondensorSurface". The second segment becomes the process type, which
                // overwrites any value set or deserialised earlier. A string with no dot would
                // throw IndexOutOfRange.
                String pstype = this.ToString();
                string[] pstest2 = { "", "" };
                pstest2 = pstype.Split('.');
                processType = pstest2[1];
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
        /// Gets or sets the Equipment Tag property.
        /// </summary>
        [Category("Process Unit"), Description("The equipment number or tag."), CycadElement(), Editor(typeof(MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string EquipmentTag
        {
            get
            {
                return equipmentTag;
            }
            set
            {
                // Repaints because DrawText draws the tag, but raises no change events. A tag that
                // is empty or a single space is not drawn.
                if (equipmentTag != value)
                {
                    equipmentTag = value;
                    Invalidate();
                }
            }
        }
        

        /// <summary>
        /// Gets or sets the Equipment Description property.
        /// </summary>
        [Category("Process Unit"), Description("A description of the equipment."), CycadElement(), Editor(typeof(MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string EquipmentDescription
        {
            get
            {
                return equipmentDescription;
            }
            set
            {
                // Repaints on change but raises no events.
                if (equipmentDescription != value)
                {
                    equipmentDescription = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the Equipment Type property.
        /// </summary>
        [Category("Process Unit"), Description("The type, model or additional name of the equipment."), CycadElement(), Editor(typeof(MultilineTextEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string EquipmentType
        {
            get
            {
                return equipmentType;
            }
            set
            {
                if (equipmentType != value)
                {
                    // EquipmentList and ProcessDesignCriteria fill an empty value with processType
                    // and store it back here.
                    equipmentType = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the Reactor Model property.
        /// </summary>
        [Category("Reactions"), Description("The type of reactor model to be used.")]
        public eReactorModel ReactorModel
        {
            get
            {
                return reactorModel;
            }

            set
            {
                // Assigns silently; the value is serialized with the other settings.
                if (reactorModel != value)
                {
                    reactorModel = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets position of the TagControlPoint
        /// </summary>
        [Category("Process Unit"), ReadOnly(true), Description("Position of the TagControlPoint")]
        public IxdaLio.CycadDOM.Geometry2D.Point2D EquipmentTagControlPoint
        {
            get
            {
                return pTagControlPointLocation;
            }
            set
            {
                IxdaLio.CycadDOM.Geometry2D.Point2D newPoint = value;
                // MoveElementPointCallback updates pTagControlPointOffset before calling this
                // setter. OnSizePositionChanged rebuilds the location from the centre and that
                // offset, so a location set without a matching offset is replaced at the next size
                // or position change. The size and position events bracket the change.
                if (pTagControlPointLocation != newPoint)
                {
                    this.RaisePropertyChangingEvent("pTagControlPoint");
                    RaiseSizePositionChangingEvent();
                    pTagControlPointLocation = newPoint;
                    RaiseSizePositionChangedEvent();
                    this.RaisePropertyChangedEvent("pTagControlPoint");
                }
            }
        }

        /// <summary>
        /// Builds the control points for the element.
        /// </summary>
        /// <returns>A control point collection describing the element control points.</returns>
        protected override ControlPointCollection BuildControlPoints()
        {
            // Base points first; the tag marker is appended after them.
            ControlPointCollection points = base.BuildControlPoints();
            // The tag marker is created only once per instance. It is added to every collection
            // that is built, and its location comes from GetElementPointLocationCallback
            // instead of a fixed position type.
            if (pTagControlPoint == null)
            {
                pTagControlPoint = new ControlPoint(ElementPointPositionType.Custom, IxdaLio.CycadDOM.Geometry2D.Point2DExtended.Empty);
                pTagControlPoint.FillColor = System.Drawing.Color.Yellow;
            }
            points.Add(pTagControlPoint);

            return points;
        }

        /// <summary>
        /// Checks if the diagram supports element points callback functionality.
        /// </summary>
        /// <param name="elementPoint">the element point to check.</param>
        /// <returns>true if the element point callback functionality is supported, false otherwise</returns>
        public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
        {
            // Only the tag marker is answered here; every other point follows the base rules.
            if (elementPoint == pTagControlPoint)
            {
                return true;
            }
            else
                return base.GetElementPointCallbackSupported(elementPoint);
        }

        /// <summary>
        /// Gets the location of the specified element point.
        /// </summary>
        /// <param name="elementPoint">the element point to retrieve the location of.</param>
        /// <returns>a Point2D describing the location of the element point.</returns>
        public override Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
        {
            Point2D bottomLeftPoint = new Point2D(BoundingRectangle.Left, BoundingRectangle.Bottom);
            // The tag marker reports the stored location, which OnAddToDiagram,
            // OnSizePositionChanged and MoveElementPointCallback keep current.
            if (elementPoint == pTagControlPoint)
            {
                return this.pTagControlPointLocation;
            }
            else
                return base.GetElementPointLocationCallback(elementPoint);
        }

        /// <summary>
        /// Indicates if an element point can be moved by the indicated offset
        /// </summary>
        /// <param name="elementPoint">The element point to move.</param>
        /// <param name="offset">The offset to move the element point by.</param>
        /// <param name="allowAdjustingOffset">Indicates whether the offset can be adjusted or not. When true, indicates that MoveElementPointCallback may move the element point by a different amount than indicated by offset.  If false, moving will occur exactly by the indicated amount or not at all.</param>
        /// <returns>Always true.</returns>
        public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset)
        {
            // Every point may move by exactly the requested amount; offset is left untouched, so
            // no adjustment happens.
            return true;
        }

        /// <summary>
        /// Moves an element point by the indicated amount.
        /// </summary>
        /// <param name="elementPoint">the element point to move.</param>
        /// <param name="offset">the amount by which to move the element point.</param>
        public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
        {
            // Only the tag marker is moved by this override; other points are ignored here.
            if (elementPoint == pTagControlPoint)
            {
                // Example: a tag at (3, 4.375) dragged by (0.5, -0.25) lands at (3.5, 4.125), and
                // with the centre at (3, 4) the offset becomes (0.5, 0.125). The offset is stored
                // before the location is set, so later size or position changes keep the tag where
                // it was dropped relative to the body.
                Point2D newPoint2 = this.EquipmentTagControlPoint;
                newPoint2.Offset((Point2D)offset);

                // Convert the offset to the base element orientation
                this.pTagControlPointOffset.X = newPoint2.X - this.BoundingRectangle.Center.X;
                this.pTagControlPointOffset.Y = newPoint2.Y - this.BoundingRectangle.Center.Y;

                this.EquipmentTagControlPoint = newPoint2;
            }
        } 

		/// <summary>
		/// Method called when the element is added to a diagram.
		/// </summary>
		/// <param name="document">The diagram to which the element is being added.</param>
		protected override void OnAddToDiagram(Document document)
		{
			base.OnAddToDiagram (document);
            // Hands the element's component list to the design point by reference, each time the
            // element is added to a diagram.
            designpt.ComponentsList = this.componentsList;

            // Points are added only to an empty collection, so an element that already holds
            // points, such as one read from an archive, keeps its own and gets no duplicates.
            if (this.ConnectionPoints.Count == 0)
            {
                ConnectionPoints.Add(condensate);
                ConnectionPoints.Add(gasIn);
                ConnectionPoints.Add(gasOut);
                ConnectionPoints.Add(heatTransferPtIn);
                ConnectionPoints.Add(heatTransferPtOut);
                ConnectionPoints.Add(designpt);
            }

            Point2D newPoint = this.BoundingRectangle.Center;

            // This moves a tag not yet placed below the body by three quarters of the height. For a
            // height of 0.5 units, Y is 0.5 / 2 × 1.5 = 0.375. A placed tag keeps its offset.
            if (this.pTagControlPointOffset == new Point2D())
                this.pTagControlPointOffset.Y = this.BoundingRectangle.Height / 2 * 1.5;

            // Location is centre plus offset. With centre (3, 4) and the default offset (0,
            // 0.375), the tag sits at (3, 4.375).
            newPoint.Offset(this.pTagControlPointOffset);
            this.pTagControlPointLocation = newPoint;

            // Runs after the tag is placed and uses the bounding rectangle as it is now. This is
            // its only caller, so a later size or orientation change leaves the points at the
            // offsets computed here.
            this.PositionConnectionPoints();
        }

		/// <summary>
		/// Method called after the element size and position has changed.
		/// </summary>
		/// <param name="e">the event arguments.</param>
		protected override void OnSizePositionChanged(EventArgs e)
		{
			// Base handling runs first, so BoundingRectangle already reflects the new size and
			// position below.
			base.OnSizePositionChanged (e);
            // Replace a size still in pixels (not sized yet)
            if (base.Size.GetUnitType() == MeasurementUnitType.Pixel)
            {
                // Default body of 2 by 0.5 units (UnitsPer16mm), a 4:1 shape.
                base.Size = new Size2D(new MeasurementUnit(2, IxdaLio.CycadDOM.Measurement.MeasurementUnitType.UnitsPer16mm), new MeasurementUnit(0.5, IxdaLio.CycadDOM.Measurement.MeasurementUnitType.UnitsPer16mm));
            }
            // The tag follows the body by its stored offset. Moving the centre from (3, 4) to (5,
            // 4) with offset (0, 0.375) moves the tag from (3, 4.375) to (5, 4.375).
            Point2D newPoint = new Point2D(this.BoundingRectangle.Center.X, this.BoundingRectangle.Center.Y);
            newPoint.X = newPoint.X + this.pTagControlPointOffset.X;
            newPoint.Y = newPoint.Y + this.pTagControlPointOffset.Y;
            this.pTagControlPointLocation = newPoint;

        }

        /// <summary>
        /// Gets the connection point collection.
        /// </summary>
        [Category("Process Unit")]
        [CycadElement()]
        public new IxdaLio.CycadDOM.ConnectionPointCollection ConnectionPoints
        {
            // Re-exposed only to carry the grid attributes; it has no setter, and OnAddToDiagram
            // fills the collection.
            get { return base.ConnectionPoints; }
        }


        /// <summary>
        /// Gets/Sets the number of pieces of equipment the symbol represents.
        /// </summary>
        [Category("Process Unit")]
        [Description("The number of pieces of equipment that is represented by this symbol.")]
        [CycadElement()]
        public int NumberOf
        {
            get
            {
                return numberOf;
            }
            set
            {
                // Raises events on every assignment, even an unchanged value, and accepts any int,
                // zero and negatives included.
                this.RaisePropertyChangingEvent("NumberOf", false);
                numberOf = value;
                this.RaisePropertyChangedEvent("NumberOf", false);
            }
        }

        /// <summary>
        /// Gets or sets the DesignPoint property.
        /// </summary>
        [Browsable(false)]
        public DesignPoint DesignPoint
        {
            get
            {
                return designpt;
            }
            set
            {
                // Replacing the object doesn't touch ConnectionPoints or DesignPoints, which keep
                // the earlier instance.
                if (designpt != value)
                {
                    designpt = value;
                }
            }
        }

        /// <summary>
        /// Gets/sets the design point collection.
        /// </summary>
        [Category("Process Unit")]
        public ConnectionPointCollection DesignPoints
        {
            get { return designPoints; }
            set
            {
                // Swaps the collection silently; the old design point isn't moved into the new
                // one.
                if (designPoints != value)
                {
                    designPoints = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the Design Mode property.
        /// </summary>
        [Category("Calculation"), Description("Sets the calculation mode.")]
        public eDesignMode DesignMode
        {
            get
            {
                return designMode;
            }

            set
            {
                // Assigns silently, with no events and no repaint.
                if (designMode != value)
                {
                    designMode = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the Condensation Rate property.
        /// </summary>
        [Category("Calculation"), Description("Sets the rate of condensation."), CycadElement()]
        public MassFlowAndUnit CondensationRate
        {
            get
            {
                return condensationRate;
            }
            set
            {
                if (condensationRate != value)
                {
                    condensationRate = value;
                }
            }
        }

        /// <summary>
        /// Returns the reactions property.
        /// </summary> 
        [Category("Calculation"), Description("Reactions Property Editor"), Hookable(true), InvalidateOnChanged(true), MergableProperty(false), CycadElement()]
        [Editor(typeof(UIReactionEventEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string Reactions
        {
            get
            {
                // Always the fixed text. With no setter, the grid can still open the
                // UIReactionEventEditor named in the Editor attribute.
                return reactions;
            }
        }

        /// <summary>
        /// Gets the reaction Methodology.
        /// </summary>
        [Browsable(false)]
        public ReactionExtList ReactionList
        {
            get
            {
                // Returns the field either way; it is null after loading an archive whose stored
                // object wasn't a ReactionExtList.
                if (reactionExtList != null)
                    return reactionExtList;
                else
                    return null;
            }
            set
            {
                if (reactionExtList != value)
                {
                    // Events fire only when a different list is assigned. Several methods here
                    // call into the list without a null check, so assigning null affects them.
                    this.RaisePropertyChangingEvent("ReactionList", true);
                    reactionExtList = value;
                    this.RaisePropertyChangedEvent("ReactionList", true);
                }
            }
        }

        /// <summary>
        /// Gets or sets the Vessel Orientation.
        /// </summary>
        [Category("Equipment"), CycadElement(), Description("Set the orientation of the equipment.")]
        public eVesselOrientation VesselOrientation
        {
            get
            {
                return vesselOrientation;
            }
            set
            {
                if (vesselOrientation != value)
                {
                    // The event name contains a space. The orientation chooses DrawShape's branch
                    // at once; PositionConnectionPoints uses it only when the element is next
                    // added to a diagram.
                    this.RaisePropertyChangingEvent("Vessel Orientation");
                    vesselOrientation = value;
                    Invalidate();   // Force repaint
                    this.RaisePropertyChangedEvent("Vessel Orientation");
                }
            }
        }

        /// <summary>
        /// Gets or sets the Materials Of Construction.
        /// </summary>
        [Category("Vessel"), Description("Vessel materials of construction"), Hookable(true), Recordable(true), InvalidateOnChanged(true), CycadElement()]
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
                    // Raises events only on a change; the value appears in both the equipment list
                    // and the design criteria sheet.
                    this.RaisePropertyChangingEvent("MaterialsOfConstruction", true);
                    materialsOfConstruction = value;
                    this.RaisePropertyChangedEvent("MaterialsOfConstruction", true);
                }
            }
        }
        /// <summary>
        /// Condensor model, written to XML as its enum name. Assigning it raises no events.
        /// </summary>
        [Category("Calculation"), Description("The type of condensor model to be used."), CycadElement()]
        public eCondensorModel Model
        {
            get
            {
                return condensorModel;
            }

            set
            {
                if (condensorModel != value)
                {
                    condensorModel = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the Temperature of the element
        /// </summary>
        [Category("Operating Conditions"), Description("CondensorSurface Temperature"), Hookable(true), Recordable(true), InvalidateOnChanged(true), CycadElement()]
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
                    // The getter returns the held object, so edits made inside it bypass these
                    // events.
                    this.RaisePropertyChangingEvent("Temperature", true);
                    temperature = value;
                    this.RaisePropertyChangedEvent("Temperature", true);
                }
            }
        }

        /// <summary>
        /// Gets or sets the Pressure of the element
        /// </summary>
        [Category("Operating Conditions"), Description("CondensorSurface Pressure"), Hookable(true), Recordable(true), InvalidateOnChanged(true), CycadElement()]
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
        /// Gets or sets the EnergyBalance.
        /// </summary>
        [Category("EnergyBalance"), CycadElement()]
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
                    // Raises events only on a change. The value is written twice to XML: at the
                    // top level and in the nested energy balance list.
                    this.RaisePropertyChangingEvent("EnergyBalance");

                    energyBalance = value;
                    this.RaisePropertyChangedEvent("EnergyBalance");
                }
            }
        }

        /// <summary>
        /// Gets or sets Heat Transfer Duty.
        /// </summary>
        [Category("EnergyBalance"), CycadElement()]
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
                    // The duty's rate and unit are written to the energy balance XML and to the
                    // last column of the equipment list.
                    this.RaisePropertyChangingEvent("HeatTransferDuty");
                    heatTransferDuty = value;
                    this.RaisePropertyChangedEvent("HeatTransferDuty");
                }
            }
        }

        /// <summary>
        /// Gets or sets the Heat Transfer Coefficient property.
        /// </summary>
        [Category("HeatTransfer")]
        public HeatTransferAndUnit HeatTransferCoefficient
        {
            get
            {
                return heatTransferCoefficient;
            }
            set
            {
                if (heatTransferCoefficient != value)
                {
                    // Repaints and notifies on change; the event name contains spaces.
                    this.RaisePropertyChangingEvent("Heat Transfer Coefficient");
                    heatTransferCoefficient = value;
                    Invalidate();   // Force repaint
                    this.RaisePropertyChangedEvent("Heat Transfer Coefficient");
                }
            }
        }

        /// <summary>
        /// Gets or sets the reactionSingle property.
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
                // Plain assignment; no events, repaint or serialization.
                reactionSingle = value;
            }
        }

        #region Rendering

        /// <summary>
		/// Method responsible for rendering the active element shape.
		/// </summary>
		/// <param name="engine">The rendering engine to use for rendering the text.</param>
		protected override void DrawShape(IRenderEngine engine)
        {
            // The horizontal vessel is a straight body with rounded ends that take one sixth of
            // the width each. For bounds from 0 to 2 wide and 0 to 0.5 high, L is 2 and L/6 is
            // about 0.333, so the end lines stand at X 0.333 and 1.667.
            if (this.vesselOrientation == eVesselOrientation.Horizontal)
            {
                MeasurementUnit sectionLength = new MeasurementUnit();
                sectionLength = this.BoundingRectangle.Right - this.BoundingRectangle.Left;

                Point2D leftTopCurve = new Point2D();
                leftTopCurve.Y = this.BoundingRectangle.Top;
                leftTopCurve.X = this.BoundingRectangle.Left + sectionLength / 6;

                Point2D rightTopCurve = new Point2D();
                rightTopCurve.Y = this.BoundingRectangle.Top;
                rightTopCurve.X = this.BoundingRectangle.Right - sectionLength / 6;

                Point2D leftBottomCurve = new Point2D();
                leftBottomCurve.Y = this.BoundingRectangle.Bottom;
                leftBottomCurve.X = this.BoundingRectangle.Left + sectionLength / 6;

                Point2D rightBottomCurve = new Point2D();
                rightBottomCurve.Y = this.BoundingRectangle.Bottom;
                rightBottomCurve.X = this.BoundingRectangle.Right - sectionLength / 6;

                // Each end rectangle is L/6 wide and full height. The half-ellipses inscribed in
                // them form the rounded ends: the left one spans X 0 to 0.333, the right one 1.667
                // to 2.
                Rectangle2D leftEnd = new Rectangle2D(leftTopCurve.X - sectionLength / 6, leftTopCurve.Y, sectionLength / 6, (leftBottomCurve.Y - leftTopCurve.Y));
                Rectangle2D rightEnd = new Rectangle2D(rightTopCurve.X, rightTopCurve.Y, sectionLength / 6, (leftBottomCurve.Y - leftTopCurve.Y));

                Point2D leftTop = new Point2D();
                leftTop.X = 0;
                leftTop.Y = 0;
                // The top edge starts L/12 left of the left end line, inside the left end region.
                // With L = 2 this is 0.333 - 0.167 = 0.167.
                leftTop.X = leftTopCurve.X - sectionLength / 12;
                leftTop.Y = leftTopCurve.Y;

                Point2D rightTop = new Point2D();
                rightTop.X = 0;
                rightTop.Y = 0;
                rightTop.X = rightTopCurve.X;
                rightTop.Y = rightTopCurve.Y;

                Point2D leftBottom = new Point2D();
                leftBottom.X = 0;
                leftBottom.Y = 0;
                leftBottom.X = leftBottomCurve.X;
                leftBottom.Y = leftBottomCurve.Y;

                Point2D rightBottom = new Point2D();
                rightBottom.X = 0;
                rightBottom.Y = 0;
                rightBottom.X = rightBottomCurve.X;
                rightBottom.Y = rightBottomCurve.Y;
                Polyspline vesselWall = new Polyspline();
                // The outline runs top line, right half-ellipse, bottom line back to the left,
                // left half-ellipse. Start 270 and start 90, each with a 180 sweep, give the two
                // opposite halves.
                Line topLeftSquare = new Line(leftTop, rightTop);
                Arc rightEndElipse = new Arc(rightEnd, 270, 180);
                Line bottomRightSqaure = new Line(rightBottom, leftBottom);
                Arc leftEndElipse = new Arc(leftEnd, 90, 180);

                Line bottomLeftScurve = new Line(leftBottom, leftBottomCurve);
                Line leftInsideTexture = new Line(leftBottomCurve, leftTopCurve);
                vesselWall.AddToTail(topLeftSquare);
                vesselWall.AddToTail(rightEndElipse);
                vesselWall.AddToTail(bottomRightSqaure);
                vesselWall.AddToTail(leftEndElipse);
                // The figure is closed before it is filled and outlined, so the last segment joins
                // back to the first.
                vesselWall.CloseFigure(engine);

                // The fill is drawn first so the outline stays visible on top. Then two vertical
                // lines mark where the straight body meets each end.
                Rendering.FillGeometryPrimitive(engine, vesselWall);
                Rendering.DrawGeometryPrimitive(engine, vesselWall);
                Rendering.DrawLine(engine, leftTopCurve, leftBottomCurve);
                Rendering.DrawLine(engine, rightTopCurve, rightBottomCurve);
            }


            // This is a separate if, not an else: an orientation matching neither value draws no
            // shape.
            if (this.vesselOrientation == eVesselOrientation.Vertical)
            {
                MeasurementUnit sectionLength = new MeasurementUnit();
                // The cap band is one twelfth of the height; for a height of 2 it is about 0.167.
                sectionLength = this.BoundingRectangle.Height / 12;

                Point2D leftTop = new Point2D();
                leftTop.Y = this.BoundingRectangle.Top;
                leftTop.X = this.BoundingRectangle.Left;

                Point2D rightTop = new Point2D();
                rightTop.Y = this.BoundingRectangle.Top;
                rightTop.X = this.BoundingRectangle.Right;

                Point2D leftBottom = new Point2D();
                leftBottom.Y = this.BoundingRectangle.Bottom;
                leftBottom.X = this.BoundingRectangle.Left;

                Point2D rightBottom = new Point2D();
                rightBottom.Y = this.BoundingRectangle.Bottom;
                rightBottom.X = this.BoundingRectangle.Right;

                Rectangle2D topEnd = new Rectangle2D(leftTop.X, leftTop.Y - sectionLength / 2, (rightTop.X - leftTop.X), ((leftBottom.Y - leftTop.Y) - sectionLength));
                // Each cap is a half-ellipse inscribed in a full-width band of that height, one at
                // the top and one at the bottom of the bounds.
                Rectangle2D topTubeEnd = new Rectangle2D(leftTop.X, leftTop.Y, (rightTop.X - leftTop.X), sectionLength);
                Rectangle2D bottomTubeEnd = new Rectangle2D(leftBottom.X, leftBottom.Y - sectionLength, (rightTop.X - leftTop.X), sectionLength);

                Point2D leftTopCurve = new Point2D();
                leftTopCurve.X = 0;
                leftTopCurve.Y = 0;

                Point2D rightTopCurve = new Point2D();
                rightTopCurve.X = 0;
                rightTopCurve.Y = 0;

                Point2D leftBottomCurve = new Point2D();
                leftBottomCurve.X = 0;
                leftBottomCurve.Y = 0;

                Point2D rightBottomCurve = new Point2D();
                rightBottomCurve.X = 0;
                rightBottomCurve.Y = 0;

                Polyspline vesselWall = new Polyspline();
                // Start 180 with sweep 180 and start 0 with sweep 180 give opposite halves for the
                // top and bottom caps.
                Arc topEndCap = new Arc(topTubeEnd, 180, 180);
                leftTopCurve.X = rightTop.X;
                leftTopCurve.Y = rightTop.Y + sectionLength;
                rightBottomCurve.X = rightBottom.X;
                rightBottomCurve.Y = rightBottom.Y - sectionLength;
                // The right wall runs from Top + band down to Bottom - band. The left wall runs
                // back up, and with the caps it closes the outline.
                Line rightInsideTopTexture = new Line(leftTopCurve, rightBottomCurve);

                Arc bottomEndCap = new Arc(bottomTubeEnd, 0, 180);

                leftBottomCurve.X = leftBottom.X;
                leftBottomCurve.Y = leftBottom.Y - sectionLength;
                rightTopCurve.X = leftTop.X;
                rightTopCurve.Y = leftTop.Y + sectionLength;
                Line leftInsideTopTexture = new Line(leftBottomCurve, rightTopCurve);
                Line topRightSquare = new Line(leftTop, rightTop);
                Line bottomLeftSquare = new Line(leftBottom, rightBottom);

                vesselWall.AddToTail(topEndCap);
                vesselWall.AddToTail(rightInsideTopTexture);
                vesselWall.AddToTail(bottomEndCap);
                vesselWall.AddToTail(leftInsideTopTexture);
                vesselWall.CloseFigure(engine);
                Rendering.FillGeometryPrimitive(engine, vesselWall);
                Rendering.DrawGeometryPrimitive(engine, vesselWall);
                // After the fill, horizontal lines across the full width mark where each cap meets
                // the straight wall.
                leftTopCurve.X = leftTop.X;
                leftTopCurve.Y = leftTop.Y + sectionLength;
                rightTopCurve.X = rightTop.X;
                rightTopCurve.Y = leftTop.Y + sectionLength;
                Rendering.DrawLine(engine, leftTopCurve, rightTopCurve);

                leftBottomCurve.X = leftBottom.X;
                leftBottomCurve.Y = leftBottom.Y - sectionLength;
                rightBottomCurve.X = rightBottom.X;
                rightBottomCurve.Y = leftBottom.Y - sectionLength;
                Rendering.DrawLine(engine, leftBottomCurve, rightBottomCurve);
            }
        }

        #endregion

        #region Utility Methods
        /// <summary>
        /// Sets each connection point's anchor (its position type) and an offset from that anchor
        /// for the current orientation. Offsets scale with the box width, and for vertical vessels
        /// also with the height. Fields that are null are skipped.
        /// </summary>
        private void PositionConnectionPoints()
        {
            Point2D positionOffset = new Point2D(0.0, 0.0, MeasurementUnitType.UnitsPer16mm);
            Point2D heatTransferPointOffset = new Point2D(0, 0, MeasurementUnitType.UnitsPer16mm);
            Point2D newconnectionPoint = new Point2D(0, 0, MeasurementUnitType.UnitsPer16mm);
            if (this.vesselOrientation == eVesselOrientation.Horizontal)
            {
                MeasurementUnit bbWidth = new MeasurementUnit();
                // Half the width. For a width of 2 this is 1, so the condensate sits 1/6 ≈ 0.167
                // left of bottom centre, heat in 0.5 right of the centre anchor, and heat out 0.5
                // left of bottom centre.
                bbWidth = (this.BoundingRectangle.Right - this.BoundingRectangle.Left) / 2;

                if (condensate != null)
                {
                    // newconnectionPoint is reused for several points. It is zeroed before each
                    // use, and a new Point2DExtended is built from it for each point.
                    newconnectionPoint.Y = 0;
                    newconnectionPoint.X = 0;
                    newconnectionPoint.X = newconnectionPoint.X - bbWidth / 6;
                    this.condensate.PositionType = ElementPointPositionType.BottomCenter;
                    this.condensate.Offset = new Point2DExtended(newconnectionPoint);
                }
                if (gasIn != null)
                {
                    // Gas in and gas out sit exactly on their anchors, with zero offset.
                    newconnectionPoint.Y = 0;
                    newconnectionPoint.X = 0;
                    this.gasIn.PositionType = ElementPointPositionType.LeftSideMiddle;
                    this.gasIn.Offset = new Point2DExtended(newconnectionPoint);
                }
                if (gasOut != null)
                {
                    newconnectionPoint.Y = 0;
                    newconnectionPoint.X = 0;
                    this.gasOut.PositionType = ElementPointPositionType.BottomLeft;
                    this.gasOut.Offset = new Point2DExtended(newconnectionPoint);
                }
                if (heatTransferPtIn != null)
                {
                    heatTransferPointOffset.Y = 0;
                    heatTransferPointOffset.X = 0;
                    heatTransferPointOffset.X = heatTransferPointOffset.X + ((bbWidth / 6) * 3);
                    this.heatTransferPtIn.PositionType = ElementPointPositionType.CenterOutside;
                    this.heatTransferPtIn.Offset = new Point2DExtended(heatTransferPointOffset);
                }
                if (heatTransferPtOut != null)
                {
                    newconnectionPoint.Y = 0;
                    newconnectionPoint.X = 0;
                    newconnectionPoint.X = newconnectionPoint.X - ((bbWidth / 6) * 3);
                    this.heatTransferPtOut.PositionType = ElementPointPositionType.BottomCenter;
                    this.heatTransferPtOut.Offset = new Point2DExtended(newconnectionPoint);
                }
            }
            else if (this.vesselOrientation == eVesselOrientation.Vertical)
            {
                MeasurementUnit bbWidth = new MeasurementUnit();
                bbWidth = (this.BoundingRectangle.Right - this.BoundingRectangle.Left) / 2;
                MeasurementUnit sectionLength = new MeasurementUnit();
                sectionLength = ((this.BoundingRectangle.Right - this.BoundingRectangle.Left) / 4);
                MeasurementUnit bbBlocks = new MeasurementUnit();
                // The number of blocks, each 2 × sectionLength tall, in the height left after
                // removing one width. For width 0.5 and height 2 this is (2 - 0.5) / 0.25 = 6,
                // which puts heat in and condensate 0.25 + 6 × 0.25 = 1.75 below their anchors and
                // heat out 0.25 below.
                bbBlocks = ((this.BoundingRectangle.Bottom - this.BoundingRectangle.Top) - (2 * bbWidth)) / (2 * sectionLength);

                if (heatTransferPtIn != null)
                {
                    heatTransferPointOffset.Y = 0;
                    heatTransferPointOffset.X = 0;
                    // The (int) cast drops the fraction of the block count. For a height of 1.9
                    // the count 5.6 becomes 5, giving 0.25 + 5 × 0.25 = 1.5.
                    heatTransferPointOffset.Y = heatTransferPointOffset.Y + (bbWidth + ((int)bbBlocks.Value * 2 * sectionLength));
                    this.heatTransferPtIn.PositionType = ElementPointPositionType.CenterOutside;
                    this.heatTransferPtIn.Offset = new Point2DExtended(heatTransferPointOffset);
                }
                if (heatTransferPtOut != null)
                {
                    newconnectionPoint.Y = 0;
                    newconnectionPoint.X = 0;
                    newconnectionPoint.Y = newconnectionPoint.Y + bbWidth;
                    this.heatTransferPtOut.PositionType = ElementPointPositionType.TopRight;
                    this.heatTransferPtOut.Offset = new Point2DExtended(newconnectionPoint);
                }
                if (condensate != null)
                {
                    newconnectionPoint.Y = 0;
                    newconnectionPoint.X = 0;
                    newconnectionPoint.Y = newconnectionPoint.Y + bbWidth + (2 * sectionLength * (int)bbBlocks.Value);
                    this.condensate.PositionType = ElementPointPositionType.TopRight;
                    this.condensate.Offset = new Point2DExtended(newconnectionPoint);
                }
                if (gasIn != null)
                {
                    newconnectionPoint.Y = 0;
                    newconnectionPoint.X = 0;
                    // In the vertical layout the gas points also sit on their anchors, at top
                    // centre and top left.
                    this.gasIn.PositionType = ElementPointPositionType.TopCenter;
                    this.gasIn.Offset = new Point2DExtended(newconnectionPoint);
                }
                if (gasOut != null)
                {
                    newconnectionPoint.Y = 0;
                    newconnectionPoint.X = 0;
                    this.gasOut.PositionType = ElementPointPositionType.TopLeft;
                    this.gasOut.Offset = new Point2DExtended(newconnectionPoint);
                }

            }
        }

        /// <summary>
        /// The base DrawText is not called, so the tag is the only text drawn. Empty and
        /// single-space tags are skipped; other whitespace still draws.
        /// </summary>
        protected override void DrawText(IRenderEngine engine)
        {
            if (this.equipmentTag != "" && this.equipmentTag !=" ")
            {
                this.RotateTag(engine);
            }
        } 
        #endregion

        /// <summary>
        /// Draws the tag text centred on EquipmentTagControlPoint, with a box around it. It uses a
        /// temporary style carrying the element's font. The graphics state is saved and restored,
        /// so the transform and outline weight set here don't reach later drawing.
        /// </summary>
        private void RotateTag(IxdaLio.CycadDOM.IRenderEngine engine)
        {
            using (IxdaLio.CycadDOM.Style style = new IxdaLio.CycadDOM.Style())
            {
                style.TextProperties.VerticalAlignment = IxdaLio.CycadDOM.VerticalAlignment.Top;
                style.TextProperties.HorizontalAlignment = System.Drawing.StringAlignment.Near;
                style.OutlineProperties.Weight = IxdaLio.CycadDOM.LineWeight.Thin;
                // The new Font copies the element's name, size and style. It and the temporary
                // style are disposed when their using blocks end.
                using (System.Drawing.Font newFont = new System.Drawing.Font(this.Style.TextProperties.Font.Name, this.Style.TextProperties.Font.Size, this.Style.TextProperties.Font.Style))
                {
                    style.TextProperties.Font = newFont;
                    engine.Graphics.SetStyle(style);
                    IxdaLio.CycadDOM.IRenderGraphics graphics = engine.Graphics;
                    IxdaLio.CycadDOM.Geometry2D.ParagraphText paragraphText = new IxdaLio.CycadDOM.Geometry2D.ParagraphText("", IxdaLio.CycadDOM.Geometry2D.Rectangle2D.Empty);
                    paragraphText.Text = this.equipmentTag;
                    IxdaLio.CycadDOM.Geometry2D.Size2D textSize = IxdaLio.CycadDOM.Rendering.MeasureString(engine, this.equipmentTag);
                    // Example: a tag measuring 0.6 by 0.2, with the point at (3, 4.375), gets the
                    // box (2.7, 4.275, 0.6, 0.2).
                    paragraphText.BoundingRectangle = new IxdaLio.CycadDOM.Geometry2D.Rectangle2D(this.EquipmentTagControlPoint.X - textSize.Width / 2, this.EquipmentTagControlPoint.Y - textSize.Height / 2, textSize.Width, textSize.Height);
                    IxdaLio.CycadDOM.Measurement.Angle angle = new IxdaLio.CycadDOM.Measurement.Angle(0.0f, IxdaLio.CycadDOM.Measurement.AngleUnitType.Degree);
                    IxdaLio.CycadDOM.IRenderGraphicsState graphicsState = graphics.SaveState();
                    IxdaLio.CycadDOM.Geometry2D.TransformOperationQueue transformQueue = new IxdaLio.CycadDOM.Geometry2D.TransformOperationQueue();
                    IxdaLio.CycadDOM.Geometry2D.Point2D rotatePoint = new IxdaLio.CycadDOM.Geometry2D.Point2D();
                    if (paragraphText != null)
                    {
                        // The rotation centre is the text box centre, converted to page
                        // coordinates because the transform is applied on the page.
                        rotatePoint = IxdaLio.CycadDOM.CoordinateConverter.WorldToPage(this, paragraphText.BoundingRectangle.Center);
                    }
                    if (paragraphText == null)
                    {
                        return;
                    }
                    // A 0° rotation, so the composite matrix leaves positions where they are. It
                    // still replaces graphics.Transform until RestoreState.
                    transformQueue.Enqueue(new IxdaLio.CycadDOM.Geometry2D.TransformRotate(angle, rotatePoint));
                    graphics.Transform = transformQueue.GetCompositeMatrix(graphics.UnitType);
                    graphics.OutlineProperties.Weight = new IxdaLio.CycadDOM.LineWeight(new MeasurementUnit(0.5, IxdaLio.CycadDOM.Measurement.MeasurementUnitType.Points));
                    // Text fill first, then the box outline; both are converted from world to page
                    // coordinates.
                    IxdaLio.CycadDOM.CoordinateConverter.WorldToPage(this, paragraphText).RenderFill(graphics);
                    IxdaLio.CycadDOM.CoordinateConverter.WorldToPage(this, paragraphText.BoundingRectangle).RenderOutline(graphics);
                    graphics.RestoreState(graphicsState);
                }
            }
        }

        #region XML methods
        /// <summary>
        /// Returns the required information if XMLMetaData is checked in Diagram Properties
        /// </summary>
        /// <param name="node"></param>
        /// <param name="doc"></param>
        public void XmlProcessUnit(XmlNode node, XmlDocument doc)
        {
            // The elements are created from node's owner document and attached to node only at the
            // end, once complete.
            XmlElement parameterList = node.OwnerDocument.CreateElement("ParameterList");
            CycadXml xmlNode = new CycadXml();

            xmlNode.AppendXmlNode(parameterList, "EquipmentTag", equipmentTag);
            // Writes the processType field, not the property: its value is whatever was set or
            // loaded, or last computed by a read of ProcessType.
            xmlNode.AppendXmlNode(parameterList, "Type", this.processType);
            xmlNode.AppendXmlParameterNode(parameterList, "Model", this.condensorModel.ToString(), "");
            xmlNode.AppendXmlParameterNode(parameterList, "Temperature", this.Temperature.Temperature, this.Temperature.Unit);
            xmlNode.AppendXmlParameterNode(parameterList, "Pressure", this.Pressure.Pressure, this.Pressure.Unit);
            xmlNode.AppendXmlParameterNode(parameterList, "Condensation Rate", condensationRate.MassFlow, this.condensationRate.Unit);
            xmlNode.AppendXmlParameterNode(parameterList, "Energy Balance", this.energyBalance.ToString(), "");
            XmlElement energyBalance;
            
            CycadXml ebNode;
            // Energy details go in a nested EnergyBalanceList under ParameterList. The energy
            // balance value appears there as well as at the top level.
            energyBalance = parameterList.OwnerDocument.CreateElement("EnergyBalanceList");
            ebNode = new CycadXml();

            xmlNode.AppendXmlParameterNode(energyBalance, "Energy Balance", this.energyBalance.ToString(), "");
            xmlNode.AppendXmlParameterNode(energyBalance, "Heat Duty", this.heatTransferDuty.EnergyRate, this.heatTransferDuty.Unit);
            // New HeatTransfer and EnergyLoss objects act only as writers. They append this
            // element's own heatTransfer and heatloss to the nested list.
            HeatTransfer xmlHeatTransfer = new HeatTransfer();
            xmlHeatTransfer.XmlHeatTransfer(this.heatTransfer, energyBalance);
            EnergyLoss xmlHeatLoss = new EnergyLoss();
            xmlHeatLoss.XmlHeatLoss(this.heatloss, energyBalance);

            parameterList.AppendChild(energyBalance);

            // Reactions are appended after the energy balance list, inside ParameterList.
            reactionExtList.XmlWriteReactions(parameterList);            // 2.0.0.0 02/06/2011 

            node.AppendChild(parameterList);
        }

        /// <summary>
        /// Returns the required information to build a mechanical equipment list if runProcessDesignCriteria is checked in site preferences
        /// </summary>
        /// <param name="row"></param>
        /// <param name="col"></param>
        /// <param name="shv"></param>
        /// <returns></returns>
        public int EquipmentList(int row, int col, FarPoint.Win.Spread.SheetView shv)
        {
            // Fills one row, starting one column right of col and leaving col+2 blank. The columns
            // are: col+1 type, col+3 temperature, col+4 pressure, col+5 inlet volume flow, col+6
            // design volume flow, col+7 material, col+8 mass in, col+9 mass out, col+10 out minus
            // in, col+11 heat duty. Returns row unchanged.
            int curCol = col;
            int curRow = row;
            curCol++;

            // An empty equipment type is replaced by processType and kept in the field, so the
            // fallback stays and is serialized afterwards.
            if (this.equipmentType == "")
            {
                equipmentType = processType;
            }
            shv.Cells[curRow, curCol].Text = this.equipmentType;
            curCol++;
            curCol++;
            shv.Cells[curRow, curCol].Text = Temperature.Temperature + ", " + Temperature.Unit;
            curCol++;
            shv.Cells[curRow, curCol].Text = (Pressure.Pressure) + ", " + Pressure.Unit;
            curCol++;
            shv.Cells[curRow, curCol].Text = (VolumeToUnit());
            curCol++;
            shv.Cells[curRow, curCol].Text = (VolumeDesignToUnit());
            curCol++;
            shv.Cells[curRow, curCol].Text = MaterialsOfConstruction.ToString();
            double massFlowIn = 0.0;
            double massFlowOut = 0.0;
            // The mass cells display four decimals.
            FarPoint.Win.Spread.CellType.NumberCellType ncPD = new FarPoint.Win.Spread.CellType.NumberCellType();
            ncPD.DecimalPlaces = 4;
            curCol++;
            massFlowIn = MassToUnit();
            shv.Cells[curRow, curCol].Value = MassToUnit();
            shv.Cells[curRow, curCol].CellType = ncPD;
            curCol++;
            massFlowOut = MassFromUnit();
            shv.Cells[curRow, curCol].Value = massFlowOut;
            shv.Cells[curRow, curCol].CellType = ncPD;
            curCol++;
            // Out minus in: 10.0 in and 9.5 out gives -0.5.
            shv.Cells[curRow, curCol].Value = massFlowOut - massFlowIn;
            shv.Cells[curRow, curCol].CellType = ncPD;
            curCol++;
            shv.Cells[curRow, curCol].Text = this.heatTransferDuty.EnergyRate + (" ") + this.heatTransferDuty.Unit;

            return curRow;
        }

        // Methods to obtain the Mass Flow rate
        private double MassToUnit()
        {
            // Each helper creates a new MassAndEnergyFlowsProcessUnit and asks it for this
            // element's value.
            MassAndEnergyFlowsProcessUnit me = new MassAndEnergyFlowsProcessUnit();
            double massFlow = me.MassToUnit((Custom2DElement)this);

            return massFlow;
        }

        private double MassFromUnit()
        {
            MassAndEnergyFlowsProcessUnit me = new MassAndEnergyFlowsProcessUnit();
            double massFlow = me.MassFromUnit(this);

            return massFlow;
        }

        private string VolumeToUnit()
        {
            MassAndEnergyFlowsProcessUnit me = new MassAndEnergyFlowsProcessUnit();
            string tempString;
            int decimalpoints = 2;
            // Builds "{0:f2}", so 12.3456 becomes "12.35", followed by ", " and the stream volume
            // units.
            tempString = "{0:f" + decimalpoints.ToString() + "}";
            double volumeFlow = me.VolumeToUnit(this);
            string volumeUnits = me.ProcessStreamVolumeUnits();
            return (string.Format(tempString, volumeFlow) + ", " + volumeUnits);
        }

        private string VolumeDesignToUnit()
        {
            MassAndEnergyFlowsProcessUnit me = new MassAndEnergyFlowsProcessUnit();
            string tempString;
            int decimalpoints = 2;
            tempString = "{0:f" + decimalpoints.ToString() + "}";
            // Same two-decimal format, applied to the design volume flow.
            double volumeFlow = me.VolumeDesignToUnit(this);
            string volumeUnits = me.ProcessStreamVolumeUnits();
            return (string.Format(tempString, volumeFlow) + ", " + volumeUnits);
        }

        /// <summary>
        /// Returns the required information to build a Process Design Criteria XML Document if required.
        /// </summary>
        /// <param name="row"></param>
        /// <param name="pdc"></param>
        /// <returns></returns>
        public int ProcessDesignCriteria(int row, FarPoint.Win.Spread.SheetView pdc)
        {
            // Writes a block of labels in column 1, values in column 3 and units in column 4.
            // Starting from row 5, the rows are: Equipment 6, Type 7, Number of units 8, Materials
            // 9, Operating Conditions 11, Temperature 12, Pressure 13, Mass Balance 15. Rows 10
            // and 14 stay blank.
            int curRow = 0;

            curRow = row;
            curRow = curRow + 1;
            pdc.Cells[curRow, 1].Font = new System.Drawing.Font("Segoe UI", 8, FontStyle.Underline);
            pdc.Cells[curRow, 1].Text = "Equipment";
            curRow++;
            pdc.Cells[curRow, 1].Text = ("Type");
            // The same fallback as in EquipmentList, stored back into the field.
            if (this.equipmentType == "")
            {
                equipmentType = processType;
            }
            pdc.Cells[curRow, 3].Text = this.equipmentType;
            curRow = curRow + 1;
            pdc.Cells[curRow, 1].Text = ("Number of units");
            pdc.Cells[curRow, 3].Text = this.numberOf.ToString();
            curRow = curRow + 1;
            pdc.Cells[curRow, 1].Text = ("Materials Of Construction");
            pdc.Cells[curRow, 3].Text = this.materialsOfConstruction.ToString();
            curRow = curRow + 1;
            curRow = curRow + 1;
            pdc.Cells[curRow, 1].Font = new System.Drawing.Font("Segoe UI", 8, FontStyle.Underline);
            pdc.Cells[curRow, 1].Text = "Operating Conditions";
            curRow = curRow + 1;
            pdc.Cells[curRow, 1].Text = ("Temperature");
            pdc.Cells[curRow, 3].Text = this.Temperature.Temperature;
            pdc.Cells[curRow, 4].Text = this.Temperature.Unit;
            curRow = curRow + 1;
            pdc.Cells[curRow, 1].Text = ("Pressure");
            pdc.Cells[curRow, 3].Text = this.Pressure.Pressure;
            pdc.Cells[curRow, 4].Text = this.Pressure.Unit;
            curRow = curRow + 1;
            curRow = curRow + 1;
            pdc.Cells[curRow, 1].Font = new System.Drawing.Font("Segoe UI", 8, FontStyle.Underline);
            pdc.Cells[curRow, 1].Text = "Mass Balance";

            // Right-aligns columns 3 and 4 for every row from row through the Mass Balance header,
            // which is row + 10.
            for (int i = row; i <= curRow; i++)
            {
                pdc.Cells[i, 3].HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Right;
                pdc.Cells[i, 4].HorizontalAlignment = FarPoint.Win.Spread.CellHorizontalAlignment.Right;
            }
            Reaction r = new Reaction();
            // The reactions are written starting at the Mass Balance row; the row
            // WriteReactionsPDC returns, plus one, is this method's result.
            curRow = reactionExtList.WriteReactionsPDC(curRow, pdc, reactionExtList.ReactionList);
            curRow = curRow + 1;

            return curRow;
        }
        #endregion
        /// <summary>
        /// Used to disallow the editing of the text within a tag.
        /// </summary>
        /// <returns>Always false.</returns>
        public override bool CanEditText()
        {
            // The tag's text comes only from EquipmentTag, which DrawText draws.
            return false;
        }


    }
}
