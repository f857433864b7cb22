/*
 * Holds the settings for a grinding mill model (dimensions, charge fillings, speed, power targets,
 * liner and media choices, and a results object) and exposes most of them as properties for a
 * property grid. Serialize and Deserialize write and read one fixed sequence of values under a
 * version stamp. Values added later sit behind version checks, so streams stamped with an older
 * version still load and the missing values keep their defaults. Clone makes a deep copy of the
 * value objects, and XmlParameters exports a selection of parameters as an EquipmentParameterList
 * element. A nested type converter gives the object a fixed label and an expandable display.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Globalization;

using IxdaLio.CycadDOM;
using IxdaLio.Serialization;
using System.Xml;
#endregion

namespace DorvoTec
{	/// <summary>
	/// These are the MillParameters.
	/// </summary>
	///
	[Serializable()]
	[TypeConverterAttribute(typeof (DorvoTec.MillParametersPropertiesConverter))]
	public class MillParameters : ValueParameters, ICloneable, IInlineSerialization
	{

        #region Constructors
        /// <summary>
        /// Fields start at their initializer defaults, for example a 4.0 m diameter, a 3.0 m
        /// length, 60 mm balls and a ball density of 7.95 t/m3.
        /// </summary>
        public MillParameters()
		{
		}
		#endregion		

		#region Properties
        [Category("Calculation"), Description("Power adjustment for mill.")]
        [CycadElement]
        public double PowerAdjustment
        {
            get
            {
                return this.powerAdjustment;
            }
            set
            {
                if (this.powerAdjustment != value)
                {
                    this.powerAdjustment = value;
                }
            }
        }

        /// <summary>
        /// Clone gives each copy its own MillResults through that object's Clone. Deserialize reads
        /// it only for versions above 2.0.0.8.
        /// </summary>
        [Category("Calculation"), Description("Results for mill.")]
        [CycadElement]
        public MillResults MillResults
        {
            get
            {
                return this.millResults;
            }
            set
            {
                if (this.millResults != value)
                {
                    this.millResults = value;
                }
            }
        }

        /// <summary>
        /// XmlParameters exports this flag as "True" or "False" through bool.ToString. It is stored
        /// just before PowerAdjustment.
        /// </summary>
        [Description("Set a flag to simulate the mill as specified.")]
        public bool SimulateOnly
        {
            get
            {
                return this.simulateonly;
            }
            set
            {
                if (this.simulateonly != value)
                {
                    this.simulateonly = value;
                }
            }
        }

        [Description("Set a flag to match the load power with the Bond power by changing the diameter of the mill.")]
        public bool MatchLoadAndBondPower
        {
            get
            {
                return this.matchLoadAndBondPower;
            }

            set
            {
                if (this.matchLoadAndBondPower != value)
                {
                    this.matchLoadAndBondPower = value;
                }
            }
        }

        /// <summary>
        /// Deserialize reads this flag in one block with the target and current recirculating loads
        /// and BondP80, all guarded by a version above 2.0.0.11.
        /// </summary>
        public bool MatchRecirculatingLoad
        {
            get
            {
                return this.matchRecirculatingLoad;
            }
            set
            {
                if (this.matchRecirculatingLoad != value)
                {
                    this.matchRecirculatingLoad = value;
                }
            }
        }

        /// <summary>
        /// The value is a free string with a default of "Specified load". Nothing here checks it
        /// against a list of models.
        /// </summary>
        [Description("Set the model type for the specific beakage rate")]
        public string SpecificBreakageModel
        {
            get
            {
                return this.specificBreakageModel;
            }
            set
            {
                if (this.specificBreakageModel != value)
                {
                    this.specificBreakageModel = value;
                }
            }
        }

        /// <summary>
        /// Like the other enum properties below, it assigns without comparing. Serialize stores the
        /// enum as its integer value, so renumbering the enum members changes the meaning of files
        /// already saved.
        /// </summary>
        public eMillLinerCondition LinerCondition
        {
            get
            {
                return this.linerCondition;
            }
            set
            {
                this.linerCondition = value;
            }
        }

        public eMillLinerProfile LinerProfile
        {
            get
            {
                return this.linerProfile;
            }
            set
            {
                this.linerProfile = value;
            }
        }
        public eMillLinerType LinerType
        {
            get
            {
                return this.linerType;
            }
            set
            {
                this.linerType = value;
            }
        }
        public eMillGearing Gearing
        {
            get
            {
                return this.gearing;
            }
            set
            {
                this.gearing = value;
            }
        }
        public eForged Forged
        {
            get
            {
                return this.forged;
            }
            set
            {
                this.forged = value;
            }
        }
        /// <summary>
        /// The count is kept as text, with a default of "1.0". Nothing in this class parses it.
        /// </summary>
        [Description("Set the effective number of tanks in series")]
        public string NTanksInSeries
        {
            get
            {
                return this.ntanks;
            }
            set
            {
                if (this.ntanks != value)
                {
                    this.ntanks = value;
                }
            }
        }

        /// <summary>
        /// Starts as an empty MassAndUnit. The getter hands out the stored instance itself, so a
        /// caller who edits it changes this object.
        /// </summary>
        [Description("Set the load of the mill in tonnage of solids excluding media such as balls.")]
		public MassAndUnit MillLoad
		{
			get
			{
				return this.millload;
			}
			set
			{
				if (this.millload != value)
					this.millload = value;
			}
        }
        [Description("Set the target p80.")]
        public LengthAndUnit TargetP80
        {
            get
            {
                return this.targetP80;
            }
            set
            {
                if (this.targetP80 != value)
                {
                    // The changing event fires before the assignment, so handlers still see the
                    // old value. The changed event fires after it. Only TargetP80, BondP80,
                    // TargetRecirculatingLoad and RecirculatingLoad raise these events; the other
                    // setters assign silently.
                    this.RaisePropertyChangingEvent("TargetP80");
                    this.targetP80 = value;
                    this.RaisePropertyChangedEvent("TargetP80");
                }
            }
        }
        [Description("Set the target p80.")]
        public LengthAndUnit BondP80
        {
            get
            {
                return this.bondP80;
            }
            set
            {
                if (this.bondP80 != value)
                {
                    this.RaisePropertyChangingEvent("BondP80");
                    this.bondP80 = value;
                    this.RaisePropertyChangedEvent("BondP80");
                }
            }
        }

        /// <summary>
        /// The target and the current recirculating load both default to 250.0 and are separate
        /// objects, so changing one leaves the other alone.
        /// </summary>
        [Description("Set the target Recirculating Load.")]
        public ValueAndPercentage TargetRecirculatingLoad
        {
            get
            {
                return this.targetRecirculatingLoad;
            }
            set
            {
                if (this.targetRecirculatingLoad != value)
                {
                    this.RaisePropertyChangingEvent("TargetRecirculatingLoad");
                    this.targetRecirculatingLoad = value;
                    this.RaisePropertyChangedEvent("TargetRecirculatingLoad");
                }
            }
        }
        [Description("Set the target Recirculating Load.")]
        public ValueAndPercentage RecirculatingLoad
        {
            get
            {
                return this.recirculatingLoad;
            }
            set
            {
                if (this.recirculatingLoad != value)
                {
                    this.RaisePropertyChangingEvent("RecirculatingLoad");
                    this.recirculatingLoad = value;
                    this.RaisePropertyChangedEvent("RecirculatingLoad");
                }
            }
        }
        /// <summary>
        /// Backed by the trunnion field, which Serialize, Clone and XmlParameters all use.
        /// </summary>
        [Description("Set the effective mill trunnion.")]
        public LengthAndUnit MillTrunnion
        {
            get
            {
                return this.trunnion;
            }
            set
            {
                if (this.trunnion != value)
                    this.trunnion = value;
            }
        }
        /// <summary>
        /// Defaults to 0.0 kW. It is read back only from streams stamped above 2.0.0.9.
        /// </summary>
        [Description("The process power used as a target in the mill models.")]
        public PowerAndUnit TargetPower
        {
            get
            {
                return this.targetPower;
            }
            set
            {
                if (this.targetPower != value)
                    this.targetPower = value;
            }
        }

        [Description("The load power.")]
        public PowerAndUnit LoadPower
        {
            get
            {
                return this.loadPower;
            }
            set
            {
                if (this.loadPower != value)
                    this.loadPower = value;
            }
        }
        /// <summary>
        /// Reads and writes the same balldensity field as BallDensity, so the two properties always
        /// show the same value. This one is virtual, so a subclass can change its behaviour.
        /// </summary>
        [Description("Bulk density of ball or grinding media.")]
        public virtual DensityAndUnit BallBulkDensity
        {
            get
            {
                return this.balldensity;
            }
            set
            {
                if (this.balldensity != value)
                    this.balldensity = value;
            }
        }
        [Description("Set the average ball diameter in mm.")]
		public LengthAndUnit BallDiameter
		{
			get
			{
				return this.balldiameter;
			}
			set
			{
				if (this.balldiameter != value)
					this.balldiameter = value;
			}
        }
        [Description("Set the effective mill length in meters.")]
        public LengthAndUnit MillLength
        {
            get
            {
                return this.milllength;
            }
            set
            {
                if (this.milllength != value)
                    this.milllength = value;
            }
        }
        [Description("Set the effective mill diameter (inside the lifters) in meters.")]
        public LengthAndUnit MillDiameter
		{
			get
			{
				return this.milldiameter;
			}
			set
			{
				if (this.milldiameter != value)
					this.milldiameter = value;
			}
		}
        [Description("Set the mill lift angle in degrees.")]
		public DegreeAndUnit LiftAngle
		{
			get
			{
				return this.liftangle;
			}
			set
			{
				if (this.liftangle != value)
					this.liftangle = value;
			}
        }
        /// <summary>
        /// Defaults to 38.0 percent, beside 30.0 for BallCharge and 80 for InterstitialFilling, and
        /// is exported as "Charge Filling".
        /// </summary>
        [Description("Set the charge filling as a percentage.")]
        public ValueAndPercentage TotalCharge
		{
			get
			{
				return this.totalCharge;
			}
			set
			{
				if (this.totalCharge != value)
					this.totalCharge = value;
			}
        }
        [Description("Set the balls filling as a percentage.")]
        public ValueAndPercentage BallCharge
		{
			get
			{
				return this.ballCharge;
			}
			set
			{
				if (this.ballCharge != value)
					this.ballCharge = value;
			}
        }
        [Description("Set the interstitial slurry filling as a percentage.")]
        public ValueAndPercentage InterstitialFilling
		{
			get
			{
				return this.interstitialfilling;
			}
			set
			{
				if (this.interstitialfilling != value)
					this.interstitialfilling = value;
			}
        }
        /// <summary>
        /// Defaults to 85.0 percent of critical speed.
        /// </summary>
        [Description("Set the percentage of critical speed for the mill.")]
        public ValueAndPercentage CriticalSpeed
		{
			get
			{
				return this.criticalspeed;
			}
			set
			{
				if (this.criticalspeed != value)
					this.criticalspeed = value;
			}
        }

        /// <summary>
        /// Defaults to 0.0, so the default gives no loss deduction.
        /// </summary>
        [Description("Set the power losses of the mill as a percentage of the gross mill power.")]
        public ValueAndPercentage Powerlosses
        {
            get
            {
                return this.powerlosses;
            }
            set
            {
                if (this.powerlosses != value)
                    this.powerlosses = value;
            }
        }

        #endregion

        /// <summary>
        /// Shares the balldensity field with BallBulkDensity.
        /// </summary>
        [Description("Set the ball density.")]
		public DensityAndUnit BallDensity
		{
			get
			{
				return this.balldensity;
			}
			set
			{
				if (this.balldensity != value)
					this.balldensity = value;
			}
        }
		#region Fields
		/// <summary>
		/// Changed only through the Deserializing property.
		/// </summary>
		private bool deserializing = false;

        /// <summary>
        /// These public doubles are not serialized, exported or cloned one by one. They reach
        /// copies only through MemberwiseClone.
        /// </summary>
        public double nominal_dry_feed_rate;
        public double design_capacity_mtph;
        public double feedp80;

        private string specificBreakageModel = "Specified load";
        private string ntanks = "1.0";
		private MassAndUnit millload = new MassAndUnit();

        private LengthAndUnit balldiameter = new LengthAndUnit("60", "mm");
        private LengthAndUnit milllength = new LengthAndUnit("3.0", "m");
        private LengthAndUnit milltrunnion = new LengthAndUnit("1.0", "m");
        private LengthAndUnit milldiameter = new LengthAndUnit("4.0", "m");
		private DegreeAndUnit liftangle = new DegreeAndUnit();

		private ValueAndPercentage totalCharge = new ValueAndPercentage("38.0");
		private ValueAndPercentage ballCharge = new ValueAndPercentage("30.0");
		private ValueAndPercentage interstitialfilling = new ValueAndPercentage("80");
		private ValueAndPercentage criticalspeed = new ValueAndPercentage("85.0");
        private ValueAndPercentage powerlosses = new ValueAndPercentage("0.0");

        private DensityAndUnit balldensity = new DensityAndUnit("7.95", "t/m3");

        private PowerAndUnit loadPower = new PowerAndUnit("0.0", "kW");

        private bool simulateonly = false;
        private LengthAndUnit trunnion = new LengthAndUnit("1.0", "m");
        private LengthAndUnit targetP80 = new LengthAndUnit("95", "micron");

        private ValueAndPercentage targetRecirculatingLoad = new ValueAndPercentage("250.0");
        private bool matchLoadAndBondPower = false;

        private ValueAndPercentage recirculatingLoad = new ValueAndPercentage("250.0");
        private bool matchRecirculatingLoad = false;
        /// <summary>
        /// Like wetdry, discharge, mediaMaterial, TCS and millSpeed, availability and utilization
        /// have no public property. They are carried only through Serialize, Deserialize and Clone.
        /// </summary>
        private ValueAndPercentage availability = new ValueAndPercentage("100.0");
        private ValueAndPercentage utilization = new ValueAndPercentage("100.0");
        private eMillGearing gearing = eMillGearing.Geared;
        private eMillWetDry wetdry = eMillWetDry.Wet;
        private eMillDischarge discharge = eMillDischarge.Grate;
        private eMillMediaMaterial mediaMaterial = eMillMediaMaterial.Forged;
        private eMillLinerCondition linerCondition = eMillLinerCondition.New;
        private eMillLinerProfile linerProfile = eMillLinerProfile.Standard;
        private eMillLinerType linerType = eMillLinerType.Metal;
        private ValueAndPercentage TCS = new ValueAndPercentage();
        private RotationSpeedAndUnit millSpeed = new RotationSpeedAndUnit();
        private eForged forged = eForged.forged;

        private PowerAndUnit targetPower = new PowerAndUnit("0.0", "kW");
        private MillResults millResults = new MillResults();
        private LengthAndUnit bondP80 = new LengthAndUnit("95", "micron");
        private double powerAdjustment = 1.0;

        #endregion

        #region Methods
        /// <summary>
        /// Its body reads nothing. The field initializers still run, so the object holds its
        /// defaults until Deserialize is called on it.
        /// </summary>
        protected MillParameters(IxdaLio.Serialization.StructuredDeserializationArchive archive)
		{
		}

		/// <summary>
		/// The order of the writes is the stored format, and Deserialize must read the same values
		/// in the same order. To add a value, append it at the end, raise the version here and in
		/// ReadVersion, and read it behind a new version check.
		/// </summary>
		public void Serialize(IxdaLio.Serialization.StructuredSerializationArchive archive)
		{
			// This stamp must match the version passed to ReadVersion in Deserialize, so that a
			// freshly written stream passes every version check there.
			archive.WriteVersion(2, 0, 0, 14);
			archive.WriteObject(this.millload);
			
            archive.WriteObject(this.balldiameter);
            archive.WriteObject(this.milllength);
            archive.WriteObject(this.milldiameter);
			archive.WriteObject(this.liftangle);
			
			archive.WriteObject(this.totalCharge);
			archive.WriteObject(this.ballCharge);
			archive.WriteObject(this.interstitialfilling);
			archive.WriteObject(this.criticalspeed);

            archive.WriteObject(this.powerlosses);
            archive.WriteObject(this.balldensity);

            // version 2.0.0.1 adds properties
            archive.WriteObject(this.trunnion);
            archive.WriteObject(this.availability);
            // Enums are stored as int casts, and Deserialize casts them back in the same order.
            archive.Write((int)this.gearing);
            archive.Write((int)this.wetdry);
            archive.Write((int)this.discharge);
            archive.Write((int)this.mediaMaterial);
            archive.Write((int)this.linerCondition);
            archive.Write((int)this.linerProfile);
            archive.WriteObject(this.TCS);
            archive.WriteObject(this.millSpeed);

            // version 2.0.0.2 properties
            archive.Write(this.specificBreakageModel);
            archive.Write(this.ntanks);

            // version 2.0.0.4 properties
            archive.WriteObject(this.loadPower);

            // version 2.0.0.5 properties
            archive.Write((int)this.forged);
            archive.Write((int)this.linerType);
            
            archive.WriteObject(this.targetP80);

            archive.Write(this.matchLoadAndBondPower);
            archive.WriteObject(this.millResults);

            archive.WriteObject(targetPower);

            archive.WriteObject(utilization);

            archive.Write(this.matchRecirculatingLoad);
            archive.WriteObject(this.targetRecirculatingLoad);
            archive.WriteObject(this.recirculatingLoad);
            archive.WriteObject(this.bondP80);

            archive.Write(this.simulateonly);
            archive.Write(this.powerAdjustment);
        }

        public void Deserialize(IxdaLio.Serialization.StructuredDeserializationArchive archive)
		{
            
            int version = archive.ReadVersion(2, 0, 0, 14);
            // The as cast yields null when the stored object has another type, instead of
            // throwing. A null field would then fail later, in Clone or in XmlParameters.
            this.millload = archive.ReadObject() as MassAndUnit;

            this.balldiameter = archive.ReadObject() as LengthAndUnit;
            this.milllength = archive.ReadObject() as LengthAndUnit;
            this.milldiameter = archive.ReadObject() as LengthAndUnit;
            this.liftangle = archive.ReadObject() as DegreeAndUnit;
            this.totalCharge = archive.ReadObject() as ValueAndPercentage;
			this.ballCharge = archive.ReadObject() as ValueAndPercentage;
			this.interstitialfilling = archive.ReadObject() as ValueAndPercentage;
            this.criticalspeed = archive.ReadObject() as ValueAndPercentage;

            this.powerlosses = archive.ReadObject() as ValueAndPercentage;
            this.balldensity = archive.ReadObject() as DensityAndUnit;

            // version 2.0.0.1 adds properties
            if (version > DottedVersion.BuildVersion(2, 0, 0, 1))
            {
                this.trunnion = archive.ReadObject() as LengthAndUnit;
                this.availability = archive.ReadObject() as ValueAndPercentage;
                // Casting an int to an enum does not check that the value is defined, so an
                // unknown number is kept as it is.
                this.gearing = (eMillGearing)archive.ReadInt32();
                this.wetdry = (eMillWetDry)archive.ReadInt32();
                this.discharge = (eMillDischarge)archive.ReadInt32();
                this.mediaMaterial = (eMillMediaMaterial)archive.ReadInt32();
                this.linerCondition = (eMillLinerCondition)archive.ReadInt32();
                this.linerProfile = (eMillLinerProfile)archive.ReadInt32();
                this.TCS = archive.ReadObject() as ValueAndPercentage;
                this.millSpeed = archive.ReadObject() as RotationSpeedAndUnit;
                
            }

            // version 2.0.0.2 properties
            if (version > DottedVersion.BuildVersion(2, 0, 0, 2))
            {
                this.specificBreakageModel = archive.ReadString();
                this.ntanks = archive.ReadString();
            }

            // version 2.0.0.4 properties
            if (version > DottedVersion.BuildVersion(2, 0, 0, 4))
            {
                this.loadPower = archive.ReadObject() as PowerAndUnit;
            }

            // version 2.0.0.5 properties
            if (version > DottedVersion.BuildVersion(2, 0, 0, 5))
            {
                this.forged = (eForged)archive.ReadInt32();
                this.linerType = (eMillLinerType)archive.ReadInt32();
            }

            if (version > DottedVersion.BuildVersion(2, 0, 0, 6))
            {
                this.targetP80 = archive.ReadObject() as LengthAndUnit;
            }

            if (version > DottedVersion.BuildVersion(2, 0, 0, 7))
            {
                this.matchLoadAndBondPower = archive.ReadBoolean();
            }

            if (version > DottedVersion.BuildVersion(2, 0, 0, 8))
            {
                this.millResults = archive.ReadObject() as MillResults;
            }

            if (version > DottedVersion.BuildVersion(2, 0, 0, 9))
            {
                this.targetPower = archive.ReadObject() as PowerAndUnit;
            }
            if (version > DottedVersion.BuildVersion(2, 0, 0, 10))
            {
                this.utilization = archive.ReadObject() as ValueAndPercentage;
            }
            if (version > DottedVersion.BuildVersion(2, 0, 0, 11))
            {
                this.matchRecirculatingLoad = archive.ReadBoolean();
                this.targetRecirculatingLoad = archive.ReadObject() as ValueAndPercentage;
                this.recirculatingLoad = archive.ReadObject() as ValueAndPercentage;
                this.bondP80 = archive.ReadObject() as LengthAndUnit;
            }
            if (version > DottedVersion.BuildVersion(2, 0, 0, 12))
            {
                this.simulateonly = archive.ReadBoolean();
            }
            // This is the newest block and pairs with the final write in Serialize.
            if (version > DottedVersion.BuildVersion(2, 0, 0, 13))
            {
                this.powerAdjustment = archive.ReadDouble();
            }
        }

		/// <summary>
		/// MemberwiseClone first copies every field, including the enums, bools, strings and public
		/// doubles. Each reference value object is then replaced by its own Clone, so edits to the
		/// copy do not reach the original. Every field cloned here must be non-null, or a
		/// NullReferenceException follows.
		/// </summary>
		public override System.Object Clone()
		{
			MillParameters mp = (MillParameters)this.MemberwiseClone();

			mp.millload = this.millload.Clone() as MassAndUnit;
            mp.balldiameter = this.balldiameter.Clone() as LengthAndUnit;
            mp.milllength = this.milllength.Clone() as LengthAndUnit;
            mp.milldiameter = this.milldiameter.Clone() as LengthAndUnit;
            mp.milltrunnion = this.milltrunnion.Clone() as LengthAndUnit;
			mp.liftangle = this.liftangle.Clone() as DegreeAndUnit;
			mp.totalCharge = this.totalCharge.Clone() as ValueAndPercentage;
			mp.ballCharge = this.ballCharge.Clone() as ValueAndPercentage;
			mp.interstitialfilling = this.interstitialfilling.Clone() as ValueAndPercentage;
			mp.criticalspeed = this.criticalspeed.Clone() as ValueAndPercentage;
            mp.powerlosses = this.powerlosses.Clone() as ValueAndPercentage;
            mp.balldensity = this.balldensity.Clone() as DensityAndUnit;

            mp.trunnion = this.trunnion.Clone() as LengthAndUnit;
            mp.availability = this.availability.Clone() as ValueAndPercentage;
            mp.gearing = this.gearing;
            mp.wetdry = this.wetdry;
            mp.discharge = this.discharge;
            mp.mediaMaterial = this.mediaMaterial;
            mp.linerCondition = this.linerCondition;
            mp.linerProfile = this.linerProfile;
            mp.TCS = this.TCS.Clone() as ValueAndPercentage;
            mp.millSpeed = this.millSpeed.Clone() as RotationSpeedAndUnit;

            mp.specificBreakageModel = this.specificBreakageModel;
            mp.ntanks = this.ntanks;

            mp.loadPower = this.loadPower.Clone() as PowerAndUnit;

            mp.forged = this.forged;
            // Goes through the LinerType setter, which assigns the field directly.
            mp.LinerType = this.linerType;

            mp.targetP80 = this.targetP80.Clone() as LengthAndUnit;
            mp.bondP80 = this.bondP80.Clone() as LengthAndUnit;

            mp.targetRecirculatingLoad = this.targetRecirculatingLoad.Clone() as ValueAndPercentage;
            mp.recirculatingLoad = this.recirculatingLoad.Clone() as ValueAndPercentage;
            mp.matchLoadAndBondPower = this.matchLoadAndBondPower;
            mp.targetPower = this.targetPower.Clone() as PowerAndUnit;

            mp.utilization = this.utilization.Clone() as ValueAndPercentage;
            mp.matchRecirculatingLoad = this.matchRecirculatingLoad;
            mp.simulateonly = this.simulateonly;
            mp.powerAdjustment = this.powerAdjustment;

            // Unlike the as casts above, this direct cast throws InvalidCastException if
            // MillResults.Clone returns another type.
            mp.millResults = (MillResults)this.millResults.Clone();
            return mp;
			
		}

        /// <summary>
        /// Browsable(false) keeps this flag out of the property grid.
        /// </summary>
        [Browsable(false)]
        public bool Deserializing
        {
            get
            {
                return this.deserializing;
            }
            set
            {
                this.deserializing = value;
            }
        }

        /// <summary>
        /// Builds one EquipmentParameterList element with a node for each exported parameter,
        /// holding its name, value text and unit, and appends it to prmList.
        /// </summary>
        public void XmlParameters(XmlNode prmList)
        {

            // The element is created through prmList.OwnerDocument. That is null when prmList is
            // itself an XmlDocument, so prmList must be a node inside a document.
            System.Xml.XmlElement eqpPrm = prmList.OwnerDocument.CreateElement("EquipmentParameterList");
            CycadXml xml = new CycadXml();
            xml.AppendXmlParameterNode(eqpPrm, "Specific Breakage Rate Model", this.specificBreakageModel, "");
            // Booleans are written as "True" or "False" with an empty unit.
            xml.AppendXmlParameterNode(eqpPrm, "Match Load and Bond Power", this.matchLoadAndBondPower.ToString(), "");
            xml.AppendXmlParameterNode(eqpPrm, "Mill Load", this.millload.Mass, this.millload.Unit);
            xml.AppendXmlParameterNode(eqpPrm, "N Tanks In Series", this.ntanks, "");
            xml.AppendXmlParameterNode(eqpPrm, "Diameter", this.milldiameter.Length, this.milldiameter.Unit);
            xml.AppendXmlParameterNode(eqpPrm, "Length", this.milllength.Length, this.milllength.Unit);
            xml.AppendXmlParameterNode(eqpPrm, "Trunnion", this.trunnion.Length, this.trunnion.Unit);
            xml.AppendXmlParameterNode(eqpPrm, "Critical Speed", this.criticalspeed.Percentage, this.criticalspeed.Unit);
            xml.AppendXmlParameterNode(eqpPrm, "Lift Angle", this.liftangle.Degree, this.liftangle.Unit);
            xml.AppendXmlParameterNode(eqpPrm, "Makeup Ball Size", this.balldiameter.Length, this.balldiameter.Unit);
            xml.AppendXmlParameterNode(eqpPrm, "Ball Density", this.balldensity.Density, this.balldensity.Unit);
            xml.AppendXmlParameterNode(eqpPrm, "Load Power", this.loadPower.Power, this.loadPower.Unit);
            xml.AppendXmlParameterNode(eqpPrm, "Charge Filling", this.totalCharge.Percentage, this.totalCharge.Unit);
            xml.AppendXmlParameterNode(eqpPrm, "Balls Filling", this.ballCharge.Percentage, this.ballCharge.Unit);
            xml.AppendXmlParameterNode(eqpPrm, "Interstitial Filling", this.interstitialfilling.Percentage, this.interstitialfilling.Unit);
            xml.AppendXmlParameterNode(eqpPrm, "Power Losses", this.powerlosses.Percentage, this.powerlosses.Unit);
            xml.AppendXmlParameterNode(eqpPrm, "Target P80", this.targetP80.Length, this.targetP80.Unit);
            // The unit here is the fixed text "%", not the unit of the value object.
            xml.AppendXmlParameterNode(eqpPrm, "Target Recirculating Load", this.targetRecirculatingLoad.Percentage, "%");
            xml.AppendXmlParameterNode(eqpPrm, "Match Recirculating Load", this.matchRecirculatingLoad.ToString(), "");
            xml.AppendXmlParameterNode(eqpPrm, "Target Power", this.targetPower.Power, this.targetPower.Unit);
            xml.AppendXmlParameterNode(eqpPrm, "Simulate Only", this.simulateonly.ToString(), "");
            xml.AppendXmlParameterNode(eqpPrm, "Bond P80", this.bondP80.Length, this.bondP80.Unit);
            // The list is attached only after all nodes are added. Each call appends another list,
            // so calling this twice gives prmList two EquipmentParameterList children.
            prmList.AppendChild(eqpPrm);
        }
        #endregion
    }

    /// <summary>
    /// Used through the TypeConverter attribute on MillParameters, so a property grid shows the
    /// object as an expandable entry.
    /// </summary>
    internal class MillParametersPropertiesConverter : ExpandableObjectConverter
	{
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// When a string is asked for, any MillParameters shows as the fixed text "Mill
			// Parameters". Every other conversion falls through to ExpandableObjectConverter.
			if ((destinationType == typeof(string)) && value is MillParameters)
				return ("Mill Parameters");
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
