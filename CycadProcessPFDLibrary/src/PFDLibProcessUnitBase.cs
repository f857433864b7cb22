/*
 * Models a process unit symbol on a flowsheet diagram. It holds the unit's operating conditions,
 * energy-balance settings, reactions and mass-balance streams, and shows them as grid properties
 * that raise change events. When the unit is added to a diagram it gets an inlet, an outlet and a
 * design point; these are coloured by type and recoloured as they connect and disconnect.
 * SerializeObjectInfo and DeserializeObjectInfo write and read the same fields by position under a
 * version stamp, and the newest fields are read only from newer archives. CloneInternals copies
 * the value objects into a duplicate. XmlProcessUnit, EquipmentList and ProcessDesignCriteria turn
 * the same state into an XML parameter list and rows of spreadsheet cells, taking mass and volume
 * figures from a flows helper class.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Design;
using System.Diagnostics;
using IxdaLio.CycadDOM;
using IxdaLio.Serialization;
using DorvoTec;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

namespace CycadProcessPFDLibrary
{    
	/// <summary>
	/// PFDLibProcessUnitBase
	/// </summary>
	public class PFDLibProcessUnitBase : PFDLibTagBase, IProcessUnit, IProcessUnitResults, IVolume, IDesignPointContainer, IEvaporationRate
	{
        #region Members
        /// <summary>
        /// Default inlet (a plug on the left) and outlet (a socket on the right). OnAddToDiagram
        /// adds them only to a unit that has no connection points yet, and AddConnectionPoints
        /// tests for input1 to tell such a unit apart.
        /// </summary>
        public ConnectionPoint input1 = new ConnectionPoint(ConnectionPointType.Plug, ElementPointPositionType.Left, "Inlet");
        public ConnectionPoint output1 = new ConnectionPoint(ConnectionPointType.Socket, ElementPointPositionType.Right, "Outlet");
        /// <summary>
        /// Design point shown at the top. The constructor puts it into DesignPoints, OnAddToDiagram
        /// puts it into ConnectionPoints, and ColorConnectionPoints leaves it uncoloured.
        /// </summary>
        public DesignPoint designpt= new DesignPoint(ConnectionPointType.Plug, ElementPointPositionType.Top, "Design Point");
        /// <summary>
        /// Serialized both as its own object and as part of controllerPoints; deserialization
        /// overwrites this field with the objects it reads.
        /// </summary>
        private ControllerPoint controllerPoint = new ControllerPoint(ConnectionPointType.Plug, ElementPointPositionType.Bottom, "Control Point");
        /// <summary>
        /// The parameterless constructor gives each of the three point collections one default
        /// point. A deserialized unit instead rebuilds dataPoints and controllerPoints from the
        /// archive.
        /// </summary>
        private ConnectionPointCollection designPoints; 
        private ConnectionPointCollection controllerPoints; 
        private DataPoint datapt;
        private ConnectionPointCollection dataPoints;

        /// <summary>
        /// Starts at -1 and changes only through the ProcessUnitID setter or deserialization; no
        /// change events are raised for it.
        /// </summary>
        private int						processUnitID = -1;
		/// <summary>
		/// Every read of ProcessType overwrites this field, so after that getter runs it holds the
		/// segment taken from ToString rather than any value set earlier.
		/// </summary>
		private string					processType = "";
        /// <summary>
        /// Stored as its int value, so reordering the eDesignMode members would change the meaning
        /// of saved files; the same holds for energyBalance and materialsOfConstruction.
        /// </summary>
        private eDesignMode designMode = eDesignMode.DesignMode;
        /// <summary>
        /// Sets the number of process units that are involved. This will be multiplied by the 
        /// values of the programme.
        /// </summary>
        private int numberOf = 1;
        /// <summary>
        /// Both streams are cloned in CloneInternals and serialized, but their setters raise no
        /// change events.
        /// </summary>
        private MassBalanceStream mbStreamIn = new MassBalanceStream();
        private MassBalanceStream mbStreamOut = new MassBalanceStream();
		private string performance = "";
        private bool active = true;
        /// <summary>
        /// Just another way of holding the list. This is the actual Reaction list.       
        /// </summary>
        private ReactionExtList reactionExtList = new ReactionExtList();
        /// <summary>
        /// Fixed label returned by the Reactions property, giving the grid a text entry that opens
        /// the reaction editor; it is never serialized.
        /// </summary>
        private string reactions = "Reactions";
        /// <summary>
        /// Holds the list of components from the flowsheet.
        /// </summary>
        private ArrayList componentsList = new ArrayList();
        /// <summary>
        /// Holds the list of components from the component selection box.
        /// </summary>
        private ArrayList selectedList = new ArrayList();
        /// <summary>
        /// Value-and-unit objects start as fresh instances, and field initializers run for the
        /// archive constructor too. A unit read from an older archive without volume or evaporation
        /// rate therefore keeps these defaults.
        /// </summary>
        private PowerAndUnit motorPower = new PowerAndUnit();
        private TemperatureAndUnit temperature = new TemperatureAndUnit();
        private PressureAndUnit pressure = new PressureAndUnit();
        private eEnergyBalance energyBalance = eEnergyBalance.Adiabatic;
        private ValueAndPercentage gearboxEfficiency = new ValueAndPercentage();
        private EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit();
        private EnergyRateAndUnit heatLoss = new EnergyRateAndUnit();
        private TemperatureAndUnit heatTransferDeltaT = new TemperatureAndUnit();
        private eVesselMaterialsOfConstruction materialsOfConstruction = eVesselMaterialsOfConstruction.CarbonSteel;
        private VolumeAndUnit volume = new VolumeAndUnit();
        private EvaporationRateAndUnit evaporationRate = new EvaporationRateAndUnit();
        /// <summary>
        /// heatloss is the EnergyLoss object that HeatLoss, serialization, cloning and the XML
        /// output all go through, apart from the heatLoss rate field above.
        /// </summary>
        private EnergyLoss heatloss = new EnergyLoss();
        private Shaftwork shaftWork = new Shaftwork();
        #endregion
        #region Constructors
        /// <summary>
        /// Used for new units. The archive constructor below does not run this body, so a
        /// deserialized unit has no designPoints collection unless one is assigned, and it gets its
        /// data and controller points only from the archive.
        /// </summary>
        public PFDLibProcessUnitBase()
		{
            designPoints = new ConnectionPointCollection(this);
            // A collection that is empty here receives its default point, so each of the three
            // ends up with one point.
            if (DesignPoints.Count == 0)
            {
                designPoints.Add(designpt);
            }
            controllerPoints = new ConnectionPointCollection(this);
            if (controllerPoints.Count == 0)
            {
                controllerPoints.Add(controllerPoint);
            }
            // The data point is a socket on the left and, unlike the labelled points above, has no
            // label.
            datapt = new DataPoint(ConnectionPointType.Socket, ElementPointPositionType.Left);
            dataPoints = new ConnectionPointCollection(this);
            if (Datapoints.Count == 0)
            {
                dataPoints.Add(datapt);
            }
			// Lets the user resize the symbol on the diagram.
			base.Behavior.Protection = Protection.Sizable;
		}		

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="archive">The structured deserialization archive.</param>
		[Description("Constructor.")]
		protected PFDLibProcessUnitBase(StructuredDeserializationArchive archive) :
			base(archive)
		{
		}
		#endregion
		#region Serialization
		/// <summary>
		/// Serializes the object info part for the element.
		/// </summary>
		/// <param name="archive">The structured serialization archive.</param>
		[Description("Serializes the object info part for the element.")]
		protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
		{
			// The base part is written first and DeserializeObjectInfo reads it first. Everything
			// after the version stamp is positional, so a new field must be appended here and read
			// back at the same position behind a version check.
			base.SerializeObjectInfo(archive);
            archive.WriteVersion(2, 0, 0, 9);
            archive.WriteObject(motorPower);
            archive.WriteObject(temperature);
            archive.WriteObject(pressure);
            archive.WriteObject(gearboxEfficiency);
            archive.Write((int)energyBalance);
            archive.Write((int)designMode);
			archive.Write(processUnitID);
            archive.Write(processType);
            archive.WriteObject(heatTransferDuty);
            archive.Write((int)materialsOfConstruction);
            archive.WriteObject(designpt);
			// A null collection is written as a count of 0, so the reader's loop for it runs zero
			// times.
			if (dataPoints == null)
			{
				archive.Write(0);
			}
			else
			{
				// Writes a count, then that many DataPoint objects; e.g. a single default data
				// point writes 1 followed by one object.
				archive.Write(dataPoints.Count);
				for (int i = 0; i < dataPoints.Count; i ++)
					archive.WriteObject((DataPoint)(dataPoints[i]));
			}
            // controllerPoint is written both before and after the controller count-and-list
            // block, giving two single-object slots that the reader consumes at the same
            // positions.
            archive.WriteObject(controllerPoint);
            if (controllerPoints == null)
            {
                archive.Write(0);
            }
            else
            {
                archive.Write(controllerPoints.Count);
                for (int j = 0; j < controllerPoints.Count; j++)
                    archive.WriteObject((ControllerPoint)(controllerPoints[j]));
            }
            archive.WriteObject(controllerPoint);
            archive.WriteObject(heatloss);
            archive.WriteObject(shaftWork);
            archive.Write(numberOf);
            archive.Write(active);
            archive.WriteObject(reactionExtList);
            archive.WriteObject(mbStreamIn);
            archive.WriteObject(mbStreamOut);
            archive.WriteObject(volume);
            archive.WriteObject(evaporationRate);
        }
		/// <summary>
		/// Deserializes the object info part for the element.
		/// </summary>
		/// <param name="archive">The structured deserialization archive.</param>
		[Description("Deserializes the object info part for the element.")]
		protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
		{
			// Base data first, matching the order in SerializeObjectInfo.
			base.DeserializeObjectInfo(archive);
            // Returns the version stored in the archive; the checks at the end compare it against.
            int version = archive.ReadVersion(2, 0, 0, 9);
            // Each 'as' cast yields null rather than throwing when the stored object is of another
            // type, and later member access on that field would then fail.
            motorPower = archive.ReadObject() as PowerAndUnit;
            temperature = archive.ReadObject() as TemperatureAndUnit;
            pressure = archive.ReadObject() as PressureAndUnit;
            gearboxEfficiency = archive.ReadObject() as ValueAndPercentage;
            // Enums come back from their stored int values, and the cast accepts an int that
            // matches no member.
            energyBalance = (eEnergyBalance)archive.ReadInt32();
            designMode = (eDesignMode)archive.ReadInt32();
            processUnitID = archive.ReadInt32();
            processType = archive.ReadString();
            heatTransferDuty = archive.ReadObject() as EnergyRateAndUnit;
            materialsOfConstruction = (eVesselMaterialsOfConstruction)archive.ReadInt32();
            int size = 0;
            designpt = archive.ReadObject() as DesignPoint;
            size = 0;
			size = archive.ReadInt32();
			// The collection is created only when there is something to read. With a count of 0, a
			// null collection stays null and the loop does nothing.
			if (dataPoints == null && size > 0)
				dataPoints = new ConnectionPointCollection(this);
			if (dataPoints != null)
			{
				for (int i = 0; i < size; i++)
				{
					// datapt holds the last point read by the loop until the single read below
					// replaces it.
					datapt = archive.ReadObject() as DataPoint;
					if (dataPoints != null)
						dataPoints.Add(datapt);
				}
			}
            // Consumes the single object slot written between the data-point list and the
            // controller-point count.
            datapt = archive.ReadObject() as DataPoint;
            size = 0;
            size = archive.ReadInt32();
            // Same create-only-when-needed rule as for data points.
            if (controllerPoints == null && size > 0)
                controllerPoints = new ConnectionPointCollection(this);
            if (controllerPoints != null)
            {
                for (int i = 0; i < size; i++)
                {
                    controllerPoint = archive.ReadObject() as ControllerPoint;
                    if (controllerPoints != null)
                        controllerPoints.Add(controllerPoint);
                }
            }
            // Consumes the object written after the controller-point list, replacing the last
            // point left by the loop.
            controllerPoint = archive.ReadObject() as ControllerPoint;
            heatloss = archive.ReadObject() as EnergyLoss;
            shaftWork = archive.ReadObject() as Shaftwork;
            numberOf = archive.ReadInt32();
            active = archive.ReadBoolean();
            reactionExtList = archive.ReadObject() as ReactionExtList;
            mbStreamIn = archive.ReadObject() as MassBalanceStream;
            mbStreamOut = archive.ReadObject() as MassBalanceStream;
            if (version > DottedVersion.BuildVersion(2, 0, 0, 7)) // Major, Minor, Maintenance, Build             
                volume = archive.ReadObject() as VolumeAndUnit;
            if (version > DottedVersion.BuildVersion(2, 0, 0, 8)) // Major, Minor, Maintenance, Build
                evaporationRate = archive.ReadObject() as EvaporationRateAndUnit;

        }

        /// <summary>
        /// CloneInternals
        /// </summary>
        /// <param name="shallowCopy"></param>
        /// <param name="resetNontransferableData"></param>
        protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
        {
            // The base clone runs first; the rest applies only when the copy is this type, and the
            // method returns early otherwise.
            base.CloneInternals(shallowCopy, resetNontransferableData);
            if (!(shallowCopy is PFDLibProcessUnitBase))
                return;
            (shallowCopy as PFDLibProcessUnitBase).Temperature = (TemperatureAndUnit)this.Temperature.Clone();
            (shallowCopy as PFDLibProcessUnitBase).Pressure = (PressureAndUnit)this.Pressure.Clone();
            (shallowCopy as PFDLibProcessUnitBase).EnergyBalance = this.energyBalance;
            (shallowCopy as PFDLibProcessUnitBase).designMode = this.designMode;
            (shallowCopy as PFDLibProcessUnitBase).ProcessType = this.processType;
            (shallowCopy as PFDLibProcessUnitBase).heatTransferDuty = (EnergyRateAndUnit)this.heatTransferDuty.Clone();
            (shallowCopy as PFDLibProcessUnitBase).Style = (Style)(this.Style as BaseStyleProperty).Clone();
            (shallowCopy as PFDLibProcessUnitBase).HeatLoss = (EnergyLoss)this.heatloss.Clone();
            (shallowCopy as PFDLibProcessUnitBase).MBStreamIn = (MassBalanceStream)this.MBStreamIn.Clone();
            (shallowCopy as PFDLibProcessUnitBase).MBStreamOut = (MassBalanceStream)this.MBStreamOut.Clone();
            (shallowCopy as PFDLibProcessUnitBase).motorPower = (PowerAndUnit)this.motorPower.Clone();
            (shallowCopy as PFDLibProcessUnitBase).gearboxEfficiency = (ValueAndPercentage)this.gearboxEfficiency.Clone();
            (shallowCopy as PFDLibProcessUnitBase).materialsOfConstruction = this.materialsOfConstruction;
            (shallowCopy as PFDLibProcessUnitBase).shaftWork = (Shaftwork)this.shaftWork.Clone();
            (shallowCopy as PFDLibProcessUnitBase).numberOf = this.numberOf;
            (shallowCopy as PFDLibProcessUnitBase).active = this.active;
            (shallowCopy as PFDLibProcessUnitBase).reactionExtList = (ReactionExtList)this.reactionExtList.Clone();
            (shallowCopy as PFDLibProcessUnitBase).Volume = (VolumeAndUnit)this.volume.Clone();
            (shallowCopy as PFDLibProcessUnitBase).EvaporationRate = (EvaporationRateAndUnit)this.evaporationRate.Clone();
        }

		#endregion
		#region Properties
		/// <summary>
		/// Sets the values for the Connection Points.
		/// </summary>
		[CycadElementAttribute()]
        [Description("Sets the values for the Connection Points.")]
        [Category("Process Unit")]
        [InvalidateOnChanged(true)]
        public new ConnectionPointCollection ConnectionPoints
		{
			// Hides the base property so the grid and invalidation attributes above apply; it
			// returns the base collection unchanged.
			get
			{
				return base.ConnectionPoints;
			}
		} 

        [CycadElementAttribute()]
        [Category("Process Unit")]
        [Description("The number of pieces of equipment that is represented by this symbol.")]
        public virtual int NumberOf
        {
            get { return numberOf; }
            set
            {
                // Raises both events on every set, even when the value is unchanged, unlike the
                // guarded setters below.
                this.RaisePropertyChangingEvent("NumberOf", false);
                this.numberOf = value;
                this.RaisePropertyChangedEvent("NumberOf", false);
            }
        }

        /// <summary>
        /// FriendlyTypeName
        /// </summary>
        [Browsable(false)]
        public override string FriendlyTypeName
        {
            get
            {
                // Goes through the ProcessType getter, which also refreshes the processType field.
                return ProcessType;
            }
        }

        /// <summary>
        /// DesignPoint
        /// </summary>
        [Browsable(false)]
        public DesignPoint DesignPoint
        {
            get { return designpt; }
            set
            {
                // Replaces the reference only: no change events, and the point is not moved into
                // or out of any collection.
                if (designpt != value)
                {
                    designpt = value;
                }
            }
        }
        /// <summary>
        /// Sets the value for the most features of the connection points.
        /// </summary>
        [Category("Process Unit")]
        [CycadElementAttribute()]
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
        /// <summary>
        /// Sets the value for the most features of the connection points.
        /// </summary>
        [Category("Process Unit")]
        [CycadElementAttribute()]
        public ConnectionPointCollection ControllerPoints
        {
            get { return controllerPoints; }
            set
            {
                if (controllerPoints != value)
                {
                    controllerPoints = value;
                }
            }
        }

        /// <summary>
        /// ControllerPoint
        /// </summary>
        [Browsable(false)]
        public ControllerPoint ControllerPoint
        {
            get { return controllerPoint; }
            set
            {
                if (controllerPoint != value)
                {
                    controllerPoint = value;
                }
            }
        }

        /// <summary>
        /// Sets the value for the most features of the connection points.
        /// </summary>
        [Category("Process Unit")]
        [CycadElementAttribute()]
        public ConnectionPointCollection Datapoints
        {
            get { return dataPoints; }
            set
            {
                if (dataPoints != value)
                {
                    dataPoints = value;
                }
            }
        }
        /// <summary>
        /// Datapoint
        /// </summary>
        [Browsable(false)]
        public DataPoint Datapoint
        {
            get { return datapt; }
            set
            {
                if (datapt != value)
                {
                    datapt = value;
                }
            }
        }
        /// <summary>
        /// Returns the calculated work done or done to the unit.
        /// </summary>
        [Category("Energy Balance")]
        [CycadElementAttribute()]
        public virtual EnergyLoss HeatLoss
        {
            get { return heatloss; }
            set
            {
                // Events fire only when the new object differs by !=, so changing the existing
                // EnergyLoss in place raises nothing.
                if (heatloss != value)
                {
                    this.RaisePropertyChangingEvent("Heat Loss");
                    heatloss = value;
                    this.RaisePropertyChangedEvent("Heat Loss");
                }
            }
        }

        /// <summary>
        /// Sets the amount or returns the calculated amount of done by or to the unit by a rotating shaft (stirring).
        /// </summary>
        [Category("Energy Balance")]
        [CycadElementAttribute()]
        [Description("Sets the amount or returns the calculated amount of done by or to the unit by a rotating shaft (stirring).")]
        public virtual Shaftwork ShaftWork
        {
            get { return shaftWork; }
            set
            {
                if (shaftWork != value)
                {
                    this.RaisePropertyChangingEvent("Shaft Work");
                    shaftWork = value;
                    this.RaisePropertyChangedEvent("Shaft Work");
                }
            }
        }
        /// <summary>
        /// Total volume of the Vessels to be set.
        /// </summary>
        [Category("Calculation")]
        [Description("Total Volume")]
        #region Attributes
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged(true)]
        [CycadElement()]
        #endregion
        public virtual VolumeAndUnit Volume
        {
            get { return volume; }
            set
            {
                if (volume != value)
                {
                    // The changing and changed events bracket the assignment, so the changing
                    // event fires while the old object is still in place.
                    this.RaisePropertyChangingEvent("Volume", true);
                    volume = value;
                    this.RaisePropertyChangedEvent("Volume", true);
                }
            }
        }

        /// <summary>
        /// Set the rate of evaporation.
        /// </summary>
        [Category("Calculation")]
        [Description("Set the rate of evaporation of solution from the mill.")]
        [CycadElement()]
        public virtual EvaporationRateAndUnit EvaporationRate
        {
            get { return evaporationRate; }
            set
            {
                if (evaporationRate != value)
                {
                    this.RaisePropertyChangingEvent("Evaporation Rate");
                    evaporationRate = value;
                    this.RaisePropertyChangedEvent("Evaporation Rate");
                }
            }
        }
        /// <summary>
        /// ComponentsList
        /// </summary>
        [Category("Process Unit")]
        [Browsable(false)]
        public System.Collections.ArrayList ComponentsList
        { get { return componentsList; }
          set { componentsList = value; }
        }
        /// <summary>
        /// SelectedList
        /// </summary>
        [Browsable(false)]
        public System.Collections.ArrayList SelectedList
        {
            get
            {
                // Returns the field as it is, null included.
                if (selectedList != null)
                {
                    return selectedList;
                }
                else
                {
                    return null;
                }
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
        /// Reactions
        /// </summary>
        [XmlIgnore()]
        [Category("Calculation")]
        [Description("Reactions Property Editor")]
        #region Attributes
        [Hookable(true)]
        [InvalidateOnChanged(true)]
        [MergableProperty(false)]
        [CycadElement()]
        [Editor(typeof(UIReactionEventEditor), typeof(UITypeEditor))]
        #endregion
        public virtual string Reactions
        {
            // Always returns the fixed label; the reaction data itself lives in ReactionList.
            get { return reactions; }   
        }
        /// <summary>
        /// ReactionsList
        /// </summary>
        [Browsable(false)]
        public virtual ReactionExtList ReactionList
        {
            get { return reactionExtList; }
            set
            {
                if (reactionExtList != value)
                {
                    // Events are raised under the name Reactions, the same name as the editor
                    // property above.
                    this.RaisePropertyChangingEvent("Reactions", true);
                    reactionExtList = value;
                    this.RaisePropertyChangedEvent("Reactions", true);
                }
            }
        }
        /// <summary>
        /// ProcessUnitID
        /// </summary>
        [ReadOnly(true)]
        [Category("Process Unit")]
        [CycadElementAttribute()]
        [Description("The ProcessUnitID value, which is set automatically")]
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
        /// <summary>
        /// ProcessType
        /// </summary>
        [Category("Process Unit")]
        [Description("Gets or sets the Process Type.")]
        [CycadElement()]
        public string ProcessType
        {
            get
            {
                // Takes the second dot-separated segment of ToString(); e.g. "Lib.Mixer" gives
                // "Mixer" and "A.B.C" gives "B". A string with no dot splits into one segment, and
                // words[1] then throws IndexOutOfRangeException.
                string name = this.ToString();
                string[] words = new string[] { "", "" };
                words = name.Split(new char[] { '.' });
                // The getter writes its result back into processType, so a value given to the
                // setter lasts only until the next read.
                processType = words[1];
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
        /// Produces an active when true
        /// </summary>
        [Description("Set whether the unit is to be calculated.")]
        [CycadElement()]
        [Category("Calculation")]
        public bool Active
        {
            get { return active; }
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
        /// Sets whether the unit is for designing purpose or to simulate
        /// the performance of an existing unit.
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
        /// <summary>
        /// Sets the MaterialsOfConstruction of the Vessel.
        /// </summary>
        [Category("Vessel")]
        [Description("Materials of construction")]
        #region Attributes
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged(true)]
        [CycadElement()]
        #endregion
        public virtual eVesselMaterialsOfConstruction MaterialsOfConstruction
        {
            get { return materialsOfConstruction; }
            set
            {
                if (materialsOfConstruction != value)
                {
                    this.RaisePropertyChangingEvent("Material", true);
                    materialsOfConstruction = value;
                    this.RaisePropertyChangedEvent("Material", true);
                }
            }
        }

        /// <summary>
        /// Gets or sets the Items's Temperature.
        /// </summary>
        [Category("Operating Conditions")]
        [Description("Temperature")]
        #region Attributes
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged (true)]
        [CycadElement()]
        #endregion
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

        /// <summary>
        /// Gets or sets the Items's Pressure.
        /// </summary>
        [Category("Operating Conditions")]
        [Description("Pressure")]
        #region Attributes
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged (true)]
        [CycadElement()]
        #endregion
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
        /// Sets the Energy balance to either adiabatic or isothermic.
        /// </summary>
        [Category("Energy Balance")]
        [CycadElement()]
        public virtual eEnergyBalance EnergyBalance
        {
            get { return energyBalance; }
            set
            {
                if (energyBalance != value)
                {
                    this.RaisePropertyChangingEvent("Energy Balance");
                    energyBalance = value;
                    this.RaisePropertyChangedEvent("Energy Balance");
                }
            }
        }
        /// <summary>
        /// Sets the Heat Transfer Duty for Isothermic process.
        /// </summary>
        [Category("Energy Balance")]
        [CycadElement()]
        public virtual EnergyRateAndUnit HeatTransferDuty
        {
            get { return heatTransferDuty; }
            set
            {
                if (heatTransferDuty != value)
                {
                    this.RaisePropertyChangingEvent("Heat Transfer Duty");
                    heatTransferDuty = value;
                    this.RaisePropertyChangedEvent("Heat Transfer Duty");
                }
            }
        }
        /// <summary>
        /// MBStreamIn
        /// </summary>
        public MassBalanceStream MBStreamIn
        {
            get { return mbStreamIn; }
            set
            {
                // No change events and no null check are applied to the assigned stream.
                mbStreamIn = value;
            }
        }

        /// <summary>
        /// MBStreamOut
        /// </summary>
        public MassBalanceStream MBStreamOut
        {
            get { return mbStreamOut; }
            set
            {
                mbStreamOut = value;
            }
        }

        /// <summary>
        /// Performance
        /// </summary>
        public string Performance
		{
			get
			{
				return performance;
			}
			set
			{
                performance = value;
			}
		}

		#endregion
		#region Methods
        /// <summary>
        /// OnAddToDiagram
        /// </summary>
        /// <param name="document"></param>
		protected override void OnAddToDiagram(Document document)
		{
			// Base handling runs first, then default points are added; a unit that already has
			// connection points keeps them untouched.
			base.OnAddToDiagram(document);
			// Example: a new unit with 0 points gets the inlet, outlet and design point in that
			// order, 3 points in all.
			if(ConnectionPoints.Count == 0)
            {
				ConnectionPoints.Add(input1);
				ConnectionPoints.Add(output1);
                ConnectionPoints.Add(designpt);
            }
            // Colouring runs in both cases, so existing points also get the standard look.
            ColorConnectionPoints();
        }

        /// <summary>
        /// Skips the design point and gives plugs orange-outlined coral triangles and sockets
        /// green-outlined light-green triangles; points of any other type are left as they are.
        /// These fill colours must match the ones OnDisconnectedFromPlugPoint restores.
        /// </summary>
        protected virtual void ColorConnectionPoints()
        {
            foreach (ConnectionPoint connectionPoint in ConnectionPoints)
            {
                // Compared by reference with this unit's own designpt field.
                if (connectionPoint != designpt)
                {
                    if ((connectionPoint as ConnectionPoint).Type == ConnectionPointType.Plug)
                    {
                        connectionPoint.ShapeType = ElementPointShapeType.Triangle;
                        connectionPoint.ShapeSize = ElementPointShapeSize.Smallest;
                        connectionPoint.OutlineColor = Color.DarkOrange;
                        connectionPoint.FillColor = Color.LightCoral;
                    }
                    if ((connectionPoint as ConnectionPoint).Type == ConnectionPointType.Socket)
                    {
                        connectionPoint.ShapeType = ElementPointShapeType.Triangle;
                        connectionPoint.ShapeSize = ElementPointShapeSize.Smallest;
                        connectionPoint.OutlineColor = Color.Green;
                        connectionPoint.FillColor = Color.LightGreen;
                    }
                }
            }
        }

        /// <summary>
        /// Adds the points of a kind of unit to a new unit, one that holds the common points just
        /// given to it above; a unit restored with its points keeps them as they are. The points
        /// are coloured either way.
        /// </summary>
        protected void AddConnectionPoints(params ConnectionPoint[] points)
        {
            // input1 is this instance's own field object, which OnAddToDiagram adds only to an
            // empty collection. The extra points are added only while input1 is in the collection.
            if (ConnectionPoints.Contains(input1))
            {
                foreach (ConnectionPoint point in points)
                {
                    ConnectionPoints.Add(point);
                }
            }
            ColorConnectionPoints();
        }

        /// <summary>
        /// OnConnectedToPlugPoint
        /// </summary>
        /// <param name="connectionPoint"></param>
        /// <param name="plugPoint"></param>
        protected override void OnConnectedToPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
        {
            // A connected point of either type has its fill cleared to transparent and keeps its
            // outline colour.
            base.OnConnectedToPlugPoint(connectionPoint, plugPoint);
            if (connectionPoint != null)
            {
                if (connectionPoint.Type == ConnectionPointType.Plug)
                {
                    connectionPoint.FillColor = Color.Transparent;
                }
                else if (connectionPoint.Type == ConnectionPointType.Socket)
                {
                    connectionPoint.FillColor = Color.Transparent;
                }
            }
        }

        /// <summary>
        /// OnDisconnectedFromPlugPoint
        /// </summary>
        /// <param name="connectionPoint"></param>
        /// <param name="plugPoint"></param>
        protected override void OnDisconnectedFromPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
        {
            // Restores the fill colours that ColorConnectionPoints uses: light coral for plugs,
            // light green for sockets.
            base.OnDisconnectedFromPlugPoint(connectionPoint, plugPoint);
            if (connectionPoint != null)
            {
                if (connectionPoint.Type == ConnectionPointType.Plug)
                {
                    connectionPoint.FillColor = Color.LightCoral;
                }
                else if (connectionPoint.Type == ConnectionPointType.Socket)
                {
                    connectionPoint.FillColor = Color.LightGreen;
                }
            }
        }
        /// <summary>
        /// This gets the connected unit.
        /// </summary>
        /// <returns></returns>
        private Element GetConnectedUnit()
        {
            // Collects downstream elements and keeps the last IProcessUnit whose second
            // dot-separated ToString segment is exactly BatchReactor. It returns null if none
            // matches, and a name with no dot throws, as in ProcessType.
            SimpleElementCollection elementCollection = new SimpleElementCollection();
            elementCollection = GetConnectedElements(ConnectionFlow.Downstream, false);
            Element connectedUnit = null;
            for (int i = 0; i < elementCollection.Count; i ++)
            {
                if (elementCollection[i] is IProcessUnit)
                {
                    string name = "";
                    string[] words = new string[] { "", "" } ;
                    name = (elementCollection[i] as IProcessUnit).ToString();
                    words = name.Split(new char[] { '.' });
                    name = words[1];
                    if (name == "BatchReactor")
                    {
                        connectedUnit = (Element)elementCollection[i];
                    }
                }
            }
            return connectedUnit;
        }
        /// <summary>
        /// Produces the xml for the process unit.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="doc"></param>
        public virtual void XmlProcessUnit(XmlNode node, XmlDocument doc)
        {
            // Built from the owner document of node so it can be appended there; nothing is
            // attached to node until the last line.
            XmlElement el = node.OwnerDocument.CreateElement("ParameterList");
            CycadXml cxml = new CycadXml();
            cxml.AppendXmlNode(el, "EquipmentTag", EquipmentTag);
            // Uses the processType field, not the ProcessType getter, so the written type is
            // whatever the field last held.
            cxml.AppendXmlNode(el, "Type", processType);
            cxml.AppendXmlParameterNode(el, "Temperature", Temperature.Temperature, Temperature.Unit);
            cxml.AppendXmlParameterNode(el, "Pressure", Pressure.Pressure, Pressure.Unit);
            cxml.AppendXmlParameterUtilNode(el, "Volume", Volume.Volume, Volume.Unit, Volume.VolumeLiquid);
            // Energy balance is written at this level and again inside EnergyBalanceList.
            cxml.AppendXmlParameterNode(el, "Energy Balance", energyBalance.ToString(), "");
            XmlElement ensRateGroup = el.OwnerDocument.CreateElement("EnergyBalanceList");
            cxml.AppendXmlParameterNode(ensRateGroup, "Energy Balance", energyBalance.ToString(), "");
            cxml.AppendXmlParameterNode(ensRateGroup, "Heat Duty", heatTransferDuty.EnergyRate, heatTransferDuty.Unit);
            // The fresh helper instances only supply the writing methods; the unit's own heatloss,
            // shaftWork and evaporationRate are passed in as the data.
            EnergyLoss enl = new EnergyLoss();
            enl.XmlHeatLoss(heatloss, ensRateGroup);
            Shaftwork shw = new Shaftwork();
            shw.XmlShaftwork(shaftWork, ensRateGroup);
            EvaporationRateAndUnit era = new EvaporationRateAndUnit();
            era.XmlWriteEvaporation(evaporationRate, el);
            // The group is attached to el only after the evaporation writer has had el, so
            // anything that writer adds to el comes before EnergyBalanceList, and the reactions
            // follow the group.
            el.AppendChild(ensRateGroup);
            reactionExtList.XmlWriteReactions(el);
            node.AppendChild(el);
        }
        /// <summary>
        /// Fills one spreadsheet row starting at the column after col and returns row unchanged, so
        /// the caller advances rows itself. Example with col = 0: type goes in column 1 and column
        /// 2 stays empty, then temperature 3, pressure 4, volume 5, design volume 6, material 7,
        /// mass in 8, mass out 9, accumulation 10 and heat duty 11.
        /// </summary>
        public int EquipmentList(int row, int col, SheetView shv)
        {
            int colun = col;
            int rowni = row;
            // An empty EquipmentType is filled from the processType field, so producing this
            // report also sets the unit's EquipmentType for later use.
            if (EquipmentType == "")
            {
                EquipmentType = processType;
            }
            shv.Cells[rowni, (++colun)].Text = "" + EquipmentType;
            colun++; // missing cell for name
            shv.Cells[rowni, (++colun)].Text = "" + Temperature.Temperature + ", " + Temperature.Unit;
            shv.Cells[rowni, (++colun)].Text = "" + Pressure.Pressure + ", " + Pressure.Unit;
            shv.Cells[rowni, (++colun)].Text = "" + VolumeToUnit();
            shv.Cells[rowni, (++colun)].Text = "" + VolumeDesignToUnit();
            shv.Cells[rowni, (++colun)].Text = "" + MaterialsOfConstruction.ToString();
            double massIn = 0;
            double massOut = 0;
            // One number cell type with four decimal places is shared by the three mass cells.
            NumberCellType nct = new NumberCellType();
            nct.DecimalPlaces = 4;
            massIn = MassToUnit();
            shv.Cells[rowni, (++colun)].Value = MassToUnit(); // mass in
            shv.Cells[rowni, (colun)].CellType = nct;
            massOut = MassFromUnit();
            shv.Cells[rowni, (++colun)].Value = massOut; // mass out
            shv.Cells[rowni, (colun)].CellType = nct;
            // Out minus in; e.g. 10.5 in and 12 out shows 1.5000.
            shv.Cells[rowni, (++colun)].Value = (massOut - massIn); // mass accumulation
            shv.Cells[rowni, (colun)].CellType = nct;
            shv.Cells[rowni, (++colun)].Text = "" + heatTransferDuty.EnergyRate + " " + heatTransferDuty.Unit;
            return rowni;
        }

        private double MassToUnit()
        {
            // A new flows helper is created on each call and given this unit to compute from.
            return new MassAndEnergyFlowsProcessUnit().MassToUnit(this);
        }
        private double MassFromUnit()
        {
            return new MassAndEnergyFlowsProcessUnit().MassFromUnit(this);
        }
        private string VolumeToUnit()
        {
            DorvoTec.MassAndEnergyFlowsProcessUnit streaminfo = new DorvoTec.MassAndEnergyFlowsProcessUnit();
            int decimalPlaces = 2;
            // Builds "{0:f2}", so e.g. 12.3456 is written as "12.35" followed by ", " and the unit
            // text.
            string fmtstring = "{0:f" + decimalPlaces.ToString() + "}";
            double mass = streaminfo.VolumeToUnit(this);
            string unit = streaminfo.ProcessStreamVolumeUnits();
            return string.Format(fmtstring, mass) + ", " + unit;
        }
        private string VolumeDesignToUnit()
        {
            DorvoTec.MassAndEnergyFlowsProcessUnit streaminfo = new DorvoTec.MassAndEnergyFlowsProcessUnit();
            int decimalPlaces = 2;
            string fmtstring = "{0:f" + decimalPlaces.ToString() + "}";
            // Same two-decimal format as VolumeToUnit, but the value comes from the design volume
            // calculation.
            double mass = streaminfo.VolumeDesignToUnit(this);
            string unit = streaminfo.ProcessStreamVolumeUnits();
            return string.Format(fmtstring, mass) + ", " + unit;
        }
        /// <summary>
        /// CanEditText
        /// </summary>
        /// <returns></returns>
        public override bool CanEditText()
		{
            // Turns off text editing on the symbol for every process unit unless a subclass
            // overrides this.
            return false;
		}

        /// <summary>
        /// The line of writing that is found on the process calculation specification paper.
        /// </summary>
        /// <returns></returns>
        public int ProcessDesignCriteria(int row, SheetView pdc)
        {
            // Writes a block of labelled rows below row and returns the next row after the
            // reactions. With row = r: Equipment heading at r+2, Type r+3, volume r+4, number of
            // units r+5, materials r+6, Operating Conditions heading r+8, temperature r+9,
            // pressure r+10, Mass Balance heading r+12, and reactions from r+13.
            int rowni = 0;
            rowni = row;
            rowni++;
            rowni++;
            // Headings are underlined 8-point Segoe UI; the other rows keep the sheet's font.
            pdc.Cells[rowni, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
            pdc.Cells[rowni, 1].Text = "Equipment";
            rowni++;
            pdc.Cells[rowni, 1].Text = "Type";
            // Same EquipmentType fill-in as in EquipmentList, with the same lasting effect on the
            // unit.
            if (EquipmentType == "")
            {
                EquipmentType = processType;
            }
            pdc.Cells[rowni, 3].Text = EquipmentType;
            rowni++;
            // Volume and its unit share one text cell in the label column instead of going in
            // columns 3 and 4.
            pdc.Cells[rowni, 1].Text = "" + Volume.Volume + ", " + Volume.Unit;
            rowni++;
            pdc.Cells[rowni, 1].Text = "Number of units";
            pdc.Cells[rowni, 3].Text = numberOf.ToString();
            rowni++;
            pdc.Cells[rowni, 1].Text = "Materials Of Construction";
            pdc.Cells[rowni, 3].Text = materialsOfConstruction.ToString();
            rowni++;
            rowni++;
            pdc.Cells[rowni, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
            pdc.Cells[rowni, 1].Text = "Operating Conditions";
            rowni++;
            pdc.Cells[rowni, 1].Text = "Temperature";
            pdc.Cells[rowni, 3].Text = "" + temperature.Temperature;
            pdc.Cells[rowni, 4].Text = temperature.Unit;
            rowni++;
            pdc.Cells[rowni, 1].Text = "Pressure";
            pdc.Cells[rowni, 3].Text = "" + pressure.Pressure;
            pdc.Cells[rowni, 4].Text = "" + pressure.Unit;
            rowni++;
            rowni++;
            pdc.Cells[rowni, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
            pdc.Cells[rowni, 1].Text = "Mass Balance";
            rowni++;
            // Right-aligns the value and unit columns for every row from r to r+13 inclusive,
            // which covers the heading block plus the first reaction row.
            for (int j = row; j <= rowni; j++)
            {
                pdc.Cells[j, 3].HorizontalAlignment = CellHorizontalAlignment.Right;
                pdc.Cells[j, 4].HorizontalAlignment = CellHorizontalAlignment.Right;
            }
            ArrayList reactions = new ArrayList();
            foreach (Reaction entry in reactionExtList.ReactionList)
            {
                reactions.Add(entry);
            }
            // WriteReactionsPDC starts at r+13; this method returns the row it gives back plus
            // one.
            rowni = reactionExtList.WriteReactionsPDC(rowni, pdc, reactionExtList.ReactionList);
            rowni++;
            return rowni;

        }
		#endregion
    }
}
