/*
 * Models a stirred-vessel process unit as a drawable diagram element. It holds vessel, agitation,
 * heat-transfer and reaction settings, draws the vessel outline from them, and reports them to XML
 * and to a spreadsheet row. Its state is kept in a versioned structured archive, in which
 * SerializeObjectInfo and DeserializeObjectInfo must handle the same fields in the same order.
 * OnAddToDiagram sizes a fresh symbol, creates its stream and heat-transfer connection points and
 * places the equipment tag. The tag's offset from the element centre is shared by OnAddToDiagram,
 * MoveElementPointCallback, OnSizePositionChanged and DeserializeObjectInfo, so the tag follows
 * the body. Each DrawShape pass also adds or removes the heat-transfer points in ConnectionPoints
 * to match the chosen heat-transfer equipment.
 */
using System;
using System.Collections;
using System.Xml;
using System.Xml.Serialization;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Design;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;

using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.CycadDOM.Design;
using IxdaLio.CycadDOM.Library;
using IxdaLio.Serialization;

namespace DorvoTec
{       
	/// <summary>
	/// The element is persisted through the archive constructor and the SerializeObjectInfo and
	/// DeserializeObjectInfo overrides below, and it is shown in property grids through
	/// CycadElementTypeConverter.
	/// </summary>
	[Serializable()]
	
	[CustomElementTypeAttribute("TankMixer", "Alex Doe", "Deprecated")]
	[Description("TankMixer")]
	[CycadElement("Process Unit")]
	[TypeConverterAttribute(typeof(CycadElementTypeConverter))]
	public class TankMixer : Custom2DElement, IProcessUnit, IReactor, IVolume, IEvaporationRate
	{

		// Examples of starting element properties.
		private string undoableProperty;
		private bool active = true;


        private Reaction reactionSingle ;
		/// <summary>
		/// Fixed text shown in the property grid for the Reactions entry. The reaction data that is
		/// saved, cloned and written to XML is reactionExtList.
		/// </summary>
		private string reactions = "Reactions";
		private ArrayList reactionList = new ArrayList();
		private ReactionExtList reactionExtList = new ReactionExtList();
        /// <summary>
        /// Set through ComponentsList, which also hands the same list instance to heatingFluid.
        /// </summary>
        private ArrayList componentsList = new ArrayList();
		private ArrayList selectedList = new ArrayList();
		
		private PowerAndUnit motorPower = new PowerAndUnit();

        
		private VolumeAndUnit volume = new VolumeAndUnit();
		private TemperatureAndUnit temperature = new TemperatureAndUnit();
		private PressureAndUnit pressure = new PressureAndUnit();
        private eEnergyBalance energyBalance = eEnergyBalance.Isothermal;
		private ValueAndPercentage volumeUtilisation = new ValueAndPercentage();
		private ValueAndPercentage gearboxEfficiency = new ValueAndPercentage();	
		private HeatTransferAndUnit heatTransferCoefficient = new HeatTransferAndUnit();
		private eHeatTransferEquipment heatTransferEquipment = eHeatTransferEquipment.None;
		private EvaporationRateAndUnit evaporationRate = new EvaporationRateAndUnit();

        private eLid lid = eLid.Open;
		private eBottom bottom = eBottom.Flat;

		private eReactorModel reactorModel = eReactorModel.Extent;  
		private eAgitatorType agitationEquipment = eAgitatorType.Mechanical;

        private EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit();
		private TemperatureAndUnit heatTransferDeltaT = new TemperatureAndUnit();
        private eVesselMaterialsOfConstruction materialsOfConstruction = eVesselMaterialsOfConstruction.MildSteel;
		private CompositionSelection heatingFluid = new CompositionSelection() ;
		private CompositionSelection coolingFluid = new CompositionSelection() ;

		/// <summary>
		/// Stays -1 until something assigns an ID. The ProcessUnitID setter raises no change
		/// events.
		/// </summary>
		private int processUnitID = -1;
		private string processType = "";
		private string equipmentTag = "";
		private string equipmentDescription = "";
		private string equipmentType = ""; 
		private eDesignMode designMode = eDesignMode.Design;
		/// <summary>
		/// Stream connection points, rebuilt on every OnAddToDiagram. They enter ConnectionPoints
		/// only when that collection is empty, so after a re-add these fields can differ from the
		/// points the diagram actually holds.
		/// </summary>
		private ConnectionPoint input1;
		private ConnectionPoint input2;
		private ConnectionPoint input3;
		private ConnectionPoint input4;
		private ConnectionPoint input5;
		private ConnectionPoint output1 ;
		private ConnectionPoint gasOut;
		/// <summary>
		/// Heat-transfer inlet and outlet. DrawShape moves them into or out of ConnectionPoints
		/// according to heatTransferEquipment.
		/// </summary>
		private HeatTransferPoint heatTransferPtIn;
		private HeatTransferPoint heatTransferPtOut;
		/// <summary>
		/// Owns the heat-transfer points apart from ConnectionPoints, so they survive being removed
		/// from it. The archive saves them inlet first, then outlet.
		/// </summary>
		private ConnectionPointCollection heatTransferPoints;
        private DesignPoint designpt;
        private ConnectionPointCollection designPoints;
        /// <summary>
        /// Created lazily by BuildControlPoints. The element-point callbacks compare against it by
        /// reference to recognise the tag handle.
        /// </summary>
        private ControlPoint pTagControlPoint;
		/// <summary>
		/// Where the equipment tag is drawn. This starting value is replaced in OnAddToDiagram.
		/// </summary>
		private Point2D pTagControlPointLocation = new Point2D(0.5, 0.5, MeasurementUnitType.Meter);
		/// <summary>
		/// Tag location minus bounding-rectangle centre. It is set in OnAddToDiagram,
		/// DeserializeObjectInfo and MoveElementPointCallback, and read by OnSizePositionChanged to
		/// place the tag.
		/// </summary>
		private Point2D pTagControlPointOffset;
		private Style style = new Style();
		private int numberOf = 1;

		/// <summary>
		/// Used for new elements. All state comes from the field initialisers, and geometry and
		/// connection points come later in OnAddToDiagram.
		/// </summary>
		public TankMixer()
		{
		}

		/// <summary>
		/// The archive goes to the base constructor. Field state is restored by
		/// DeserializeObjectInfo, not here.
		/// </summary>
		[Description("Constructor.")]
		protected TankMixer(StructuredDeserializationArchive archive):base(archive)
		{
		}


		[Description("Serializes the object info part for the element.")]
		protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
		{
			int a;

			base.SerializeObjectInfo(archive);
			archive.WriteVersion(2, 0, 0, 3);
           
			archive.WriteObject(reactionExtList);
			archive.WriteObject(volume);
			archive.WriteObject(motorPower);
			archive.WriteObject(temperature);
			archive.WriteObject(pressure);
			archive.WriteObject(volumeUtilisation);
			archive.WriteObject(gearboxEfficiency);
			archive.Write((int)(short)energyBalance);
			archive.Write((int)(short)reactorModel);
			archive.Write((int)(short)designMode);
			archive.Write(processUnitID);
			archive.Write(equipmentTag);
			archive.Write(equipmentDescription);
			archive.Write(processType);
			archive.Write((int)(short)heatTransferEquipment);
			archive.WriteObject(heatTransferCoefficient);
			archive.WriteObject(heatTransferDuty);
			archive.WriteObject(heatTransferDeltaT);
			archive.WriteObject(evaporationRate);
			archive.Write((int)(short)lid);
			archive.Write((int)(short)bottom);
			archive.Write((int)(short)agitationEquipment);
			archive.Write((int)(short)materialsOfConstruction);
			// A missing collection is written as a count of 0, so the reader always finds a count.
			// A collection holding inlet and outlet writes 2 followed by both points in collection
			// order.
			if (heatTransferPoints == null)
				archive.Write((int)0);
			else
			{
				archive.Write((int)heatTransferPoints.Count);
				for (a = 0; a < heatTransferPoints.Count; a++)
					archive.WriteObject((HeatTransferPoint)heatTransferPoints[a]);
			}

			// Same count-then-items layout as the heat-transfer points, with 0 standing for a
			// missing collection.
			if (designPoints == null)
				archive.Write((int)0);
			else
			{
				archive.Write((int)designPoints.Count);
                for (a = 0; a < designPoints.Count; a++)
                    archive.WriteObject((DesignPoint)designPoints[a]);
			}
            
            // The current design point is written once more after the collection. The reader reads
            // this one into designpt after rebuilding designPoints.
            archive.WriteObject((DesignPoint)designpt);

            
			// Only the tag location is written, not its offset, so the reader must recompute the
			// offset from it.
			DomSerializationHelper.WritePoint2D(archive,pTagControlPointLocation);
			archive.WriteObject(heatingFluid);
			archive.WriteObject(coolingFluid);
			archive.Write(numberOf);
			archive.Write(equipmentType);
			archive.Write(active);		
		}

		/// <summary>
		/// Reads fields in exactly the order SerializeObjectInfo writes them. The stored version
		/// decides the layout of the reaction data and whether the last three fields are present.
		/// </summary>
		[Description("Deserializes the object info part for the element.")]
		protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
		{
			base.DeserializeObjectInfo(archive);
			int a;

			// a is the archive's stored version, compared below against DottedVersion.BuildVersion
			// values.
			a = archive.ReadVersion(2, 0, 0, 3);
			if ( a < DottedVersion.BuildVersion(2, 0, 0, 0))
			{
				int count = archive.ReadInt32();
				for (int i=0; i<count; ++i)
                {
                    reactionExtList.ReactionList.Add(archive.ReadObject() as Reaction); 
                }
			}
            else 
            {
                reactionExtList = archive.ReadObject() as ReactionExtList;
            }

			// Each as cast gives null when the stored object has another type, so a mismatched
			// archive leaves a null field here rather than throwing.
			volume = archive.ReadObject() as VolumeAndUnit;
			motorPower = archive.ReadObject() as PowerAndUnit;
			temperature = archive.ReadObject() as TemperatureAndUnit;
			pressure = archive.ReadObject() as PressureAndUnit;
			volumeUtilisation = archive.ReadObject() as ValueAndPercentage;
			gearboxEfficiency = archive.ReadObject() as ValueAndPercentage;
            // Each enum is read as int, narrowed to short and cast back, mirroring the writer's
            // casts.
            energyBalance = (eEnergyBalance)((short)archive.ReadInt32());
			reactorModel = (eReactorModel)((short)archive.ReadInt32());
			designMode = (eDesignMode)((short)archive.ReadInt32());
			processUnitID = archive.ReadInt32();
			equipmentTag = archive.ReadString();
			equipmentDescription = archive.ReadString();
			processType = archive.ReadString();
			heatTransferEquipment = (eHeatTransferEquipment)((short)archive.ReadInt32());
			heatTransferCoefficient = archive.ReadObject() as HeatTransferAndUnit;
			heatTransferDuty = archive.ReadObject() as EnergyRateAndUnit;
			heatTransferDeltaT = archive.ReadObject() as TemperatureAndUnit;
			
			evaporationRate = archive.ReadObject() as EvaporationRateAndUnit;
			lid = (eLid)((short)archive.ReadInt32());
			bottom = (eBottom)((short)archive.ReadInt32());
			agitationEquipment = (eAgitatorType)((short)archive.ReadInt32());
			materialsOfConstruction = (eVesselMaterialsOfConstruction)((short)archive.ReadInt32());
			{
				int i, count = 0;
				// The count is read even when it is 0. The collection is created only when points
				// are stored, and if this object already has one, the read points are appended
				// after what it holds.
				count = archive.ReadInt32();
				if (heatTransferPoints == null && count > 0)
					heatTransferPoints = new ConnectionPointCollection(this);
				if (heatTransferPoints != null)
				{
					for (i = 0; i < count; i++)
					{
						HeatTransferPoint cp = archive.ReadObject() as HeatTransferPoint;
						if (heatTransferPoints != null)
							heatTransferPoints.Add(cp);
						// The inlet is written first, the outlet second: the redraw moves and removes
						// the restored points.
						if (i == 0)
							heatTransferPtIn = cp;
						else
							heatTransferPtOut = cp;
					}
				}
			}

			{
				int i, count = 0;
				// Each design point read is also left in designpt for a moment, but the standalone
				// design point read just after the loop replaces it.
				count = archive.ReadInt32();
				if (designPoints == null && count > 0)
					designPoints = new ConnectionPointCollection(this);
				if (designPoints != null)
				{
					for (i = 0; i < count; i++)
					{
                        designpt = archive.ReadObject() as DesignPoint;
						if (designPoints != null)
							designPoints.Add(designpt);
					}
				}
			}
			
            designpt = archive.ReadObject() as DesignPoint;
			pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
			// The tag's offset is not written: it is taken back from the place read, from the
			// centre OnSizePositionChanged places the tag from.
			pTagControlPointOffset = new Point2D(pTagControlPointLocation - BoundingRectangle.Center);
			heatingFluid = archive.ReadObject() as CompositionSelection;
			coolingFluid = archive.ReadObject() as CompositionSelection;
			if (a > DottedVersion.BuildVersion(1, 0, 0, 0))
				numberOf = archive.ReadInt32();
			if (a > DottedVersion.BuildVersion(1, 0, 0, 1))
				equipmentType = archive.ReadString();
			if (a > DottedVersion.BuildVersion(1, 0, 0, 2))
				active = archive.ReadBoolean();
			}

		/// <summary>
		/// Fills the shallow copy made by the base with its own clones of the unit-value objects,
		/// the reaction list and the style, so editing the copy does not change this element. Some
		/// values go through property setters, which raise change events on the copy; the rest are
		/// assigned straight to fields. Heating and cooling fluids that are null stay null in the
		/// copy.
		/// </summary>
		protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		{
			base.CloneInternals(shallowCopy, resetNontransferableData);
			// When the base produced some other type, none of the TankMixer fields are copied.
			if (! (shallowCopy is TankMixer))
				return;

			(shallowCopy as TankMixer).reactionExtList = (ReactionExtList)this.reactionExtList.Clone();
			(shallowCopy as TankMixer).Volume = (VolumeAndUnit)this.Volume.Clone();
			(shallowCopy as TankMixer).MotorPower = (PowerAndUnit)this.MotorPower.Clone();
			(shallowCopy as TankMixer).Temperature = (TemperatureAndUnit)this.Temperature.Clone();
			(shallowCopy as TankMixer).Pressure = (PressureAndUnit)this.Pressure.Clone();
			(shallowCopy as TankMixer).VolumeUtilisation = (ValueAndPercentage)this.VolumeUtilisation.Clone();
			(shallowCopy as TankMixer).GearboxEfficiency = (ValueAndPercentage)this.GearboxEfficiency.Clone();
			(shallowCopy as TankMixer).EnergyBalance = this.energyBalance;
			(shallowCopy as TankMixer).reactorModel = this.reactorModel;
			(shallowCopy as TankMixer).designMode = this.designMode;
			(shallowCopy as TankMixer).equipmentTag = this.equipmentTag;
			(shallowCopy as TankMixer).equipmentDescription = this.equipmentDescription;
			(shallowCopy as TankMixer).ProcessType = this.processType;
			(shallowCopy as TankMixer).heatTransferEquipment = this.heatTransferEquipment;
			(shallowCopy as TankMixer).heatTransferCoefficient = (HeatTransferAndUnit)this.heatTransferCoefficient.Clone();
			(shallowCopy as TankMixer).heatTransferDuty = (EnergyRateAndUnit)this.heatTransferDuty.Clone();
			(shallowCopy as TankMixer).heatTransferDeltaT = (TemperatureAndUnit)this.heatTransferDeltaT.Clone();
			(shallowCopy as TankMixer).Style = (Style) this.Style.Clone();
			(shallowCopy as TankMixer).heatingFluid = this.heatingFluid == null ? null : this.heatingFluid.Clone() as CompositionSelection;
			(shallowCopy as TankMixer).coolingFluid = this.coolingFluid == null ? null : this.coolingFluid.Clone() as CompositionSelection;
			(shallowCopy as TankMixer).EquipmentType = this.equipmentType; 
		}
        //The DesignPoint property is used to retrieve and set the value of the DesignPoint attribute.
        [Browsable(false)]
        public DesignPoint DesignPoint
        {
            get
            {
                return designpt;
            }
            // Assigns without raising property-change events.
            set
            {
                if (designpt != value)
                {
                    designpt = value;
                }
            }
        }
        // The FriendlyTypeName property is a read-only data member that returns a customized type name of the object. 
        [Browsable(false)]
        public override string FriendlyTypeName
        {
            get
            {
                return "TankMixer";
            }
        }

        // The Description property is a read-only data member that returns a description string for the element.
        [Browsable(false)]
        public override string Description
        {
            get
            {
                return "TankMixer";
            }
        }


		// The UndoableProperty property is used to retrieve and set the value of the undoableProperty string.
		[InvalidateOnChanged(true)]
		[Category("Custom Properties")]
		[Description("Gets or sets the NonUndoableProperty's value.")]
		public string UndoableProperty
		{
			get
			{
				return undoableProperty;
			}
			set
			{
				// Change events bracket the assignment and are raised only when != reports a
				// difference. Most setters below follow this pattern.
				if (undoableProperty != value)
				{
					RaisePropertyChangingEvent("UndoableProperty", false);
					undoableProperty = value;
					RaisePropertyChangedEvent("UndoableProperty", false);
				}
			}
		}

		// The Visible property is used to retrieve and set the value of the element's visible property.  Since we want to make
		// the visible property to be overridden, we use the Hookable and Recordable attributes to provide the
		// same functionality as the original version of this property.
		[Category("Appearance")]
		[Description("Visibility")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true)]
		[MergableProperty(false)]
		[CycadElement]
		public new bool Visible
		{
			get
			{
				return base.Visible;
			}
			// Invalidate sits between the assignment and the changed event, so a repaint is
			// scheduled with the new visibility already in place.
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

		// The Style property is used to retrieve and set the value of the element's style property.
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

		// The Layers property is used to retrieve the value of the element's layer property collection.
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

		// The Size property is used to retrieve and set the value of the element's size property.
		[Category("Appearance")]
		[Description("Size")]
		[CycadElement]
		public new Size2D Size
		{
			get
			{
				return base.Size;
			}
			// A size change also moves the bounding-rectangle centre, which OnSizePositionChanged
			// uses to carry the tag along.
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

		// The Opacity property is used to retrieve and set the value of a base element property (Opacity).  The new keyword is used
		// to show that we are overriding the base element's Opacity property.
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
				if (base.Opacity  != value)
				{
				RaisePropertyChangingEvent("Opacity", false);
				base.Opacity = value;
				Invalidate();
				RaisePropertyChangedEvent("Opacity", false);
				}
			}
		}

		// The Pinpoint property is used to retrieve and set the value of a base element property (Pinpoint).  The new keyword is used
		// to show that we are overriding the base element's Pinpoint property.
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

		// The ConnectionPoints property is used to retrieve the value of a base element property (ConnectionPoints). 
		[Category("Process Unit")]
		[Description("Connection points for the connection of input and output streams to the unit")]
		[CycadElement]
		public new ConnectionPointCollection ConnectionPoints
		{
			get
			{
				return base.ConnectionPoints;
			}
		}


		[CycadElement]
		[Category("Process Unit")]
		[Description("The number of pieces of equipment that is represented by this symbol.")]
		public int NumberOf
		{
			get
			{
				return numberOf;
			}
			// Any int is stored as given, and both events are raised on every assignment, whether
			// the value changed or not.
			set
			{
				RaisePropertyChangingEvent("NumberOf", false);
				numberOf=value;
				RaisePropertyChangedEvent("NumberOf", false);
			}
		}

		[Category("Process Unit")]
		[Browsable(false)]
		public System.Collections.ArrayList ComponentsList
		{
			get
			{
				return componentsList;
			}
			// The same list instance is passed on to heatingFluid's ComponentList when a heating
			// fluid is set.
			set
			{
				componentsList = value;
				if (heatingFluid != null)
					heatingFluid.ComponentList = value;
			}
		}


		[Browsable(false)]
		public ArrayList SelectedList
		{
			get
			{
				if (selectedList != null)
				{
					return selectedList;
					
				}
				
				else
					return null;
			}
			
			set
			{
				// The events name the property "Selected", and they are raised only for a
				// different list reference.
				if (selectedList != value)
				{
					RaisePropertyChangingEvent("Selected", true);
					selectedList = value;

					RaisePropertyChangedEvent("Selected", true);
				}
				
			}
		}

		[Category("HeatTransfer")]
		[CycadElement]
		public CompositionSelection HeatingFluid
		{
			get 
			{
				return heatingFluid ;
			}
			// Null is accepted here. XmlProcessUnit, however, reads heatingFluid.Component and so
			// needs a heating fluid to be set.
			set
			{
				if (heatingFluid != value)
				{
					RaisePropertyChangingEvent("HeatingFluid");
					heatingFluid = value;
					RaisePropertyChangedEvent("HeatingFluid");
				}
			}
		}

		[Category("HeatTransfer")]
		[CycadElement]
		public CompositionSelection CoolingFluid
		{
			get 
			{
				return coolingFluid ;
			}
			// As with HeatingFluid, XmlProcessUnit needs this to be non-null when it runs.
			set
			{
				if (coolingFluid != value)
				{
					RaisePropertyChangingEvent("CoolingFluid");
					coolingFluid = value;
					RaisePropertyChangedEvent("CoolingFluid");
				}
			}
		}
		// The Active property is used to determine whether the element is to be used in calculation. 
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
					RaisePropertyChangingEvent("Active");
					active = value;
					RaisePropertyChangedEvent("Active");
				}
			}
		}
		[Category("Process Unit")]
		[ReadOnly(true)]
		[Description("The ProcessUnitID value, which is set automatically")]
		[CycadElement]
		public int ProcessUnitID
		{
			get
			{
				return processUnitID;
			}
			// No change events are raised. The ReadOnly attribute only stops editing in the
			// property grid; code can still set the value.
			set
			{
				if (processUnitID != value)
				{
					processUnitID = value;
				}
			}
		}

		[Category("Process Unit")]
		[Description("Gets or sets the Process Type.")]
		[CycadElement]
		public string ProcessType
		{
			get
			{
				
				// The process type is derived from the runtime type name, ToString giving
				// "Namespace.TypeName"; for example "DorvoTec.TankMixer" gives
				// "TankMixer". A name with no dot would make words[1] throw, and the setter's
				// value is overwritten on every read.
				string mode = this.ToString();
				string[] words = { "", "" };
				words = mode.Split('.');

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

		// The EquipmentTag property is used to retrieve and set the equipment tag.
		[Category("Process Unit")]
		[Description("The equipment number or tag.")]
		[CycadElement]
		[Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
		public string EquipmentTag
		{
			get
			{
				return equipmentTag;
			}
			// Invalidate forces a repaint so DrawText shows the new tag at once. No change events
			// are raised.
			set
			{
				if (equipmentTag != value)
				{
					equipmentTag = value;
                    Invalidate();
				}
			}
		}

		// The EquipmentDescription property is used to retrieve and set the value of the equipmentDescription member.
		[Category("Process Unit")]
		[Description("A description of the equipment.")]
		[CycadElement]
		[Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
		public string EquipmentDescription
		{
			get
			{
				return equipmentDescription;
			}
			// Triggers a repaint but raises no change events.
			set
			{
				if (equipmentDescription != value)
				{
					equipmentDescription = value;
                    Invalidate();
				}
			}
		}

		// The EquipmentType property is used to retrieve and set the value of the equipmentType member.
		[Category("Process Unit")]
		[Description("The type, model or additional name of the equipment.")]
		[CycadElement]
		[Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
		public string EquipmentType
		{
			get
			{
				return equipmentType;
			}
			// Triggers a repaint but raises no change events. EquipmentList falls back to the
			// process type when this is "".
			set
			{
				if (equipmentType != value)
				{
					equipmentType = value;
                    Invalidate();
				}
			}
		}

		[Category("Reactions")]
		[Description("The type of reactor model to be used.")]
		[CycadElement]
		public eReactorModel ReactorModel
		{
			get
			{
				return reactorModel;
			}
			// Stored without change events or a repaint.
			set
			{
				if (reactorModel != value)
				{
					reactorModel = value;
				}
			}
		}

		// The EquipmentTagControlPoint property is used to retrieve and set the value of the pTagControlPointLocation member.
		[ReadOnly(true)]
		[Category("Process Unit")]
		[Description("Position of the TagControlPoint")]
		public Point2D EquipmentTagControlPoint
		{
			get
			{
				return pTagControlPointLocation;
			}
			// Wraps the assignment in both property and size-position change events. A caller that
			// moves the tag must update pTagControlPointOffset first, as MoveElementPointCallback
			// does, because OnSizePositionChanged rebuilds the location from the offset.
			set
			{
				Point2D newValue = value;
				if (pTagControlPointLocation != newValue)
				{
					RaisePropertyChangingEvent("pTagControlPoint");
					RaiseSizePositionChangingEvent();
					pTagControlPointLocation = newValue;
					RaiseSizePositionChangedEvent();
					RaisePropertyChangedEvent("pTagControlPoint");
				}
			}
		}

		// The BuildControlPoints method is used to construct the collection of control points.  This method is 
		// called by the base element's controlPoints property to fill its collection of control points.
		protected override ControlPointCollection BuildControlPoints()
		{
			ControlPointCollection controlPoints = base.BuildControlPoints();
			if (pTagControlPoint == null)
			{
				pTagControlPoint = new ControlPoint(ElementPointPositionType.Any, Point2DExtended.Empty);
				pTagControlPoint.FillColor = Color.Yellow;
			}
			controlPoints.Add(pTagControlPoint);
			return controlPoints;
		}

		// The GetElementPointCallbackSupported method is called to determine whether or not a particular element point will be
		// handled by this element.
		public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
		{
			// The tag handle is matched by reference; every other point is left to the base.
			if (elementPoint == pTagControlPoint)
				return true;
			return base.GetElementPointCallbackSupported(elementPoint);
		}

		// The GetElementPointLocationCallback method is called to get the location of an element point.  The
		// CompositePoint, ControlPoints and ConnectionPoints count call this method to retrieve the location of their element points.
		public override Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
		{
			// The tag handle reports the stored tag location rather than a position derived from
			// the bounding rectangle.
			if (elementPoint == pTagControlPoint)
				return pTagControlPointLocation;
			
			return base.GetElementPointLocationCallback(elementPoint);
		}

		// The CanMoveElementPointCallback method is called to check if elementPoint can be moved.
		public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset)
		{
			// Reports every point as movable and leaves offset as it was passed in.
			return true;
		}

		// The MoveElementPointCallback method is called to move an elementPoint along a specific offset.  The
		// CompositePoint, ControlPoints and ConnectionPoints count call this method to allow their element
		// points to be movable.
		public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
		{
			// Only the tag handle is moved by this override. The new location is the old one plus
			// the drag, and the offset is recomputed from it before the setter runs. For example,
			// a tag at (2.0, 3.0) with centre (1.0, 1.5) dragged by (0.1, -0.2) ends at (2.1, 2.8)
			// with offset (1.1, 1.3).
			if (elementPoint == pTagControlPoint)
			{
				Point2D bounceUnits = EquipmentTagControlPoint;
				bounceUnits.Offset((Point2D)offset);
				
				pTagControlPointOffset.X = bounceUnits.X - BoundingRectangle.Center.X;
				pTagControlPointOffset.Y = bounceUnits.Y - BoundingRectangle.Center.Y;
				
				EquipmentTagControlPoint = bounceUnits;
			}
		}

		// The OnAddToDiagram method is called when the element is being added to a DOM tree.  We use this method to initialize
		// the bounds, line weight and connection points for the element.
		protected override void OnAddToDiagram(Document document)
		{
			// The outline weight is reset to 0.75 mm on every add, replacing any weight already on
			// the style.
			base.OnAddToDiagram(document);
            MeasurementUnit lineUnit = new MeasurementUnit(0.75, MeasurementUnitType.Millimeter);
			Style.OutlineProperties.Weight = new LineWeight(lineUnit);
					
            // The default symbol is 1.5 inches wide by 2.5 inches high, for a size still in pixels (not
            // sized yet); a pasted or re-added unit keeps the size it has.
            if (base.Size.GetUnitType() == MeasurementUnitType.Pixel)
                base.Size = new Size2D(new Point2D { X = new MeasurementUnit(1.5, MeasurementUnitType.Inches), Y = new MeasurementUnit(2.5, MeasurementUnitType.Inches) });

            // Each offset is measured from the side named by its position type.
            Point2DExtended offset = new Point2DExtended(new Point2D { X = new MeasurementUnit(0.1, MeasurementUnitType.Inches), Y = new MeasurementUnit(0.25, MeasurementUnitType.Inches) });
            // The five inlets sit along the left side at 0.1 inch steps from 0.1 to 0.5 inch, all 0.25 inch
            // down, and all share the name "Inlet".
            input1 = new ConnectionPoint(ConnectionPointType.Inlet, ElementPointPositionType.Left, offset);
            input1.Name = "Inlet";
 
            offset = new Point2DExtended(new Point2D { X = new MeasurementUnit(0.2, MeasurementUnitType.Inches), Y = new MeasurementUnit(0.25, MeasurementUnitType.Inches) });
            input2 = new ConnectionPoint(ConnectionPointType.Inlet, ElementPointPositionType.Left, offset);
            input2.Name = "Inlet";			

            offset = new Point2DExtended(new Point2D { X = new MeasurementUnit(0.3, MeasurementUnitType.Inches), Y = new MeasurementUnit(0.25, MeasurementUnitType.Inches) });
            input3 = new ConnectionPoint(ConnectionPointType.Inlet, ElementPointPositionType.Left, offset);
            input3.Name = "Inlet";			
 
            offset = new Point2DExtended(new Point2D { X = new MeasurementUnit(0.4, MeasurementUnitType.Inches), Y = new MeasurementUnit(0.25, MeasurementUnitType.Inches) });
            input4 = new ConnectionPoint(ConnectionPointType.Inlet, ElementPointPositionType.Left, offset);
            input4.Name = "Inlet";			
 
            offset = new Point2DExtended(new Point2D { X = new MeasurementUnit(0.5, MeasurementUnitType.Inches), Y = new MeasurementUnit(0.25, MeasurementUnitType.Inches) });
            input5 = new ConnectionPoint(ConnectionPointType.Inlet, ElementPointPositionType.Left, offset);
            input5.Name = "Inlet";			
 
            // Negative offsets on the right side place the outlet 0.1 inch and the vent 0.25 inch in
            // from the right edge.
            offset = new Point2DExtended(new Point2D { X = new MeasurementUnit(-0.1, MeasurementUnitType.Inches), Y = new MeasurementUnit(0.25, MeasurementUnitType.Inches) });
            output1 = new ConnectionPoint(ConnectionPointType.Outlet, ElementPointPositionType.Right, offset);
            output1.Name = "Outlet";			

            offset = new Point2DExtended(new Point2D { X = new MeasurementUnit(-0.25, MeasurementUnitType.Inches), Y = new MeasurementUnit(0.25, MeasurementUnitType.Inches) });
            gasOut = new ConnectionPoint(ConnectionPointType.Outlet, ElementPointPositionType.Right, offset);
            gasOut.Name = "Vent";

            // Points are added only to an empty collection, so an element that already has its
            // connection points keeps them.
            if (ConnectionPoints.Count == 0)
            {
				ConnectionPoints.Add(input1);
				ConnectionPoints.Add(input2);
				ConnectionPoints.Add(input3);
				ConnectionPoints.Add(input4);
				ConnectionPoints.Add(input5);
				ConnectionPoints.Add(output1);
				ConnectionPoints.Add(gasOut);
            }
			
			// Add the heat transfer points; a unit added again (its delete undone, or ungrouped) keeps its own
			if (heatTransferPoints == null)
				heatTransferPoints = new ConnectionPointCollection(this);
			heatTransferPtIn = new HeatTransferPoint(ConnectionPointType.Inlet, ElementPointPositionType.HeatTransfer);
			heatTransferPtOut = new HeatTransferPoint(ConnectionPointType.Outlet, ElementPointPositionType.HeatTransfer);
			heatTransferPtIn.Name = "Heat Transfer Inlet";
			heatTransferPtOut.Name = "Heat Transfer Outlet";
			// A new collection takes both new heat-transfer points; a kept one gives its own back, so
			// the redraw moves and removes those and adds no second pair.
			if (heatTransferPoints.Count == 0)
			{
				heatTransferPoints.Add(heatTransferPtIn);
				heatTransferPoints.Add(heatTransferPtOut);
			}
			else
			{
				// A kept collection must hold at least two points, inlet at index 0 and outlet at
				// index 1.
				heatTransferPtIn = (HeatTransferPoint)heatTransferPoints[0];
				heatTransferPtOut = (HeatTransferPoint)heatTransferPoints[1];
			}


			// Set the posistion of the tagControlPoint.
			Point2D tagOffset = new Point2D();
			tagOffset.X = new MeasurementUnit(0.5, MeasurementUnitType.Inches);
			tagOffset.Y = new MeasurementUnit(0.5, MeasurementUnitType.Inches);
			// The tag starts 0.5 inch right of the left edge and 0.5 inch beyond the bottom edge,
			// kept as its offset from the centre, which OnSizePositionChanged places it from; a tag
			// with an offset (a pasted copy's) keeps it.
			if (pTagControlPointOffset == new Point2D())
			{
				// With a bounding rectangle at left 0, top 0 and size 1.5 by 2.5 inches, the tag
				// starts at (0.5, 3.0). The centre is (0.75, 1.25), so the stored offset is
				// (-0.25, 1.75).
				pTagControlPointLocation.X = BoundingRectangle.Left + tagOffset.X ;
				pTagControlPointLocation.Y = BoundingRectangle.Bottom + tagOffset.Y;
				pTagControlPointOffset = new Point2D(pTagControlPointLocation - BoundingRectangle.Center);
			}
			// The location is always rebuilt from centre plus offset, so a new offset and a kept
			// one are treated alike.
			pTagControlPointLocation = BoundingRectangle.Center;
			pTagControlPointLocation.Offset(pTagControlPointOffset);

			PositionConnectionPoints();
		}        

		// The OnSizePositionChanged method is called when a change to the element's bounding rectangle has occurred.  We use this
		// method to keep the tag control point at its offset from the center of the element.
		protected override void OnSizePositionChanged(System.EventArgs e)
		{
			base.OnSizePositionChanged(e);
			// The tag is placed at the centre plus the stored offset (set on the first add or by a
			// drag of the tag).
			Point2D newPTagControlPointLocation = new Point2D(BoundingRectangle.Center.X, BoundingRectangle.Center.Y);
			newPTagControlPointLocation.X += pTagControlPointOffset.X;
			newPTagControlPointLocation.Y += pTagControlPointOffset.Y;
			pTagControlPointLocation = newPTagControlPointLocation;
		}
        private void PositionConnectionPoints()
        {
        }

		// The DesignMode property is used to retrieve and set the value of the designMode member.
		[Category("Process Unit")]
		[Description("Sets the calculation mode.")]
		public eDesignMode DesignMode
		{
			get
			{
				return designMode;
			}
			// Stored without change events.
			set
			{
				if (designMode != value)
				{
					designMode = value;
				}
			}
		}

        // The Reactions property opens the reactions editor.

        [XmlIgnore]
		[Category("Reactions")]
		[Description("Reactions Property Editor")]
		[Hookable(true), InvalidateOnChanged(true)]
		[MergableProperty(false)]
		[CycadElement]
		[Editor(typeof(UIReactionEventEditor), typeof(UITypeEditor))]
		public string Reactions 
		
		{
			// Get-only fixed text. The attached editor is what the property grid opens for this
			// entry.
			get
			{
				return reactions ;
			}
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
				
				else
					return null;
			}
			
			// Replacing the list raises events only for a different reference. Setting null is
			// allowed, though CloneInternals and XmlProcessUnit call into reactionExtList.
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
		
		[Category("Vessel")]
		[Description("TankMixer Mixer Power")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true)]
		[CycadElement]

		public PowerAndUnit MotorPower
		{
			get
			{
				
				return motorPower;
			}
			set
			{
				// The change events name this property "Power".
				if (motorPower != value)
				{
					RaisePropertyChangingEvent("Power", true);
					motorPower = value;
					RaisePropertyChangedEvent("Power", true);
				}
			}
		}
	
		[Category("Calculation")]
		[Description("TankMixer Volume")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true)]
		[CycadElement]
		public VolumeAndUnit Volume
		{
			get
			{
					return volume;
			}
			set
			{
				// Persisted, cloned and written to XML. EquipmentList's volume columns come from
				// the flow calculator, not from this value.
				if (volume != value)
				{
					RaisePropertyChangingEvent("Volume", true);
					volume = value;
					RaisePropertyChangedEvent("Volume", true);
				}
			}
		}
                
		[Category("Vessel")]
		[Description("TankMixer vessel materials of construction")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true)]
		[CycadElement]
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

		[Category("Vessel")]
		[Description("TankMixer Temperature")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true)]
		[CycadElement]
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

		[Category("Vessel")]
		[Description("TankMixer Pressure")]
		[Hookable(true), Recordable(true), InvalidateOnChanged(true)]
		[CycadElement]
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

 		[Category("Vessel")]
		[CycadElement]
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
 		
		[Category("Equipment")]
		[CycadElement]
		public eAgitatorType AgitationEquipment
		{
			// In DrawShape, only Mechanical draws anything; None and Pneumatic leave the vessel
			// bare.
			get
			{
				return agitationEquipment;
			}
			set
			{
				if (agitationEquipment != value)
				{
					RaisePropertyChangingEvent("AgitationEquipment");
					agitationEquipment = value;
					RaisePropertyChangedEvent("AgitationEquipment");
				}
			}
		}

		[Category("Equipment")]
		[CycadElement]
		public eHeatTransferEquipment HeatTransferEquipment
		{
			get
			{
				return heatTransferEquipment;
			}
			set
			{
				// DrawShape reads this value to choose the heat-transfer drawing and to add or
				// remove the heat-transfer connection points.
				if (heatTransferEquipment != value)
				{
					RaisePropertyChangingEvent("Heat Transfer Equipment");
					heatTransferEquipment = value;
					RaisePropertyChangedEvent("Heat Transfer Equipment");
				}
			}
		}

 		[Category("Vessel")]
		[CycadElement]
		public EvaporationRateAndUnit EvaporationRate
		{
			get
			{
				return evaporationRate;
			}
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

		[Category("HeatTransfer")]
		[CycadElement]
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

		[Category("HeatTransfer")]
		[Description("Change in temperature between inlet and outlet of heat transfer equipment")]
		[CycadElement]
		public TemperatureAndUnit HeatTransferDeltaT
		{
			get
			{
				return heatTransferDeltaT;
			}
			set
			{
				if (heatTransferDeltaT != value)
				{
					RaisePropertyChangingEvent("Heat Transfer DeltaT");
					heatTransferDeltaT = value;
					RaisePropertyChangedEvent("Heat Transfer DeltaT");
				}
			}
		}

 		[Category("Equipment")]
		[CycadElement]
		public eLid Lid
		{
			get
			{
				return lid;
			}
			set
			{
				// DrawShape reads lid to draw a flat line, a dished arc or nothing across the top
				// of the shell.
				if (lid != value)
				{
					RaisePropertyChangingEvent("Lid");
					lid = value;
					RaisePropertyChangedEvent("Lid");
				}
			}
		}

 		[Category("Equipment")]
		[CycadElement]
		public eBottom Bottom
		{
			get
			{
				return bottom;
			}
			set
			{
				// DrawShape reads bottom to choose the drawn base. With Flat, it lifts the
				// agitator by a further ht/2.
				if (bottom != value)
				{
					RaisePropertyChangingEvent("Bottom");
					bottom = value;
					RaisePropertyChangedEvent("Bottom");
				}
			}
		}

		[Category("HeatTransfer")]
		[CycadElement]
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
					RaisePropertyChangingEvent("Heat Transfer Coefficient");
					heatTransferCoefficient = value;
					RaisePropertyChangedEvent("Heat Transfer Coefficient");
				}
			}
		}

		
		[Category("Vessel")]
		[Description("Percentage of the total volume that is active")]
		public ValueAndPercentage VolumeUtilisation
		{
			get
			{
				return volumeUtilisation;
			}
			set
			{
				if (volumeUtilisation != value)
				{
					RaisePropertyChangingEvent("VolumeUtilisation");
					volumeUtilisation = value;
					RaisePropertyChangedEvent("VolumeUtilisation");
				}
			}
		}

		[CycadElement]
		[Category("Vessel")]
		[Description("Efficiency of the motorgearbox for stirring")]
		public ValueAndPercentage GearboxEfficiency
		{
			get
			{
				return gearboxEfficiency;
			}
			set
			{
				if (gearboxEfficiency != value)
				{
					RaisePropertyChangingEvent("Gearbox Efficiency");
					gearboxEfficiency = value;
					RaisePropertyChangedEvent("Gearbox Efficiency");
				}
			}
		}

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
        /// Builds every shape point from the bounding rectangle and ht, then draws the open shell
        /// and applies the lid, bottom, agitator and heat-transfer choices in that order. The
        /// heat-transfer step also edits ConnectionPoints.
        /// </summary>
        protected override void DrawShape(IRenderEngine engine)
		{
			MeasurementUnit ht;
			// ht is half the element width and scales every feature. For a 1.5 inch wide symbol,
			// ht is 0.75 inch, so the shell's top line sits ht/2 = 0.375 inch below the top edge.
			ht = (BoundingRectangle.Right - BoundingRectangle.Left) / 2;
			Point2D TopLeft;
			TopLeft = new Point2D();
			TopLeft.Y = BoundingRectangle.Top + ht/2;
			TopLeft.X = BoundingRectangle.Left;
			Point2D TopRight;
			TopRight = new Point2D();
			TopRight.Y = BoundingRectangle.Top + ht/2;
			TopRight.X = BoundingRectangle.Right;
			Point2D BottomLeft;
			BottomLeft = new Point2D();
			BottomLeft.Y = BoundingRectangle.Bottom;
			BottomLeft.X = BoundingRectangle.Left;
			Point2D BottomRight;
			BottomRight = new Point2D();
			BottomRight.Y = BoundingRectangle.Bottom;
			BottomRight.X = BoundingRectangle.Right;
			Point2D Bottom;
			Bottom = new Point2D();
			// Top and Bottom are the shaft ends on the centre line. Top.Y is the shell top line
			// minus ht, which is ht/2 past the top edge, and Bottom.Y is the bottom edge minus
			// ht/2.
			Bottom.X = (BottomLeft.X+BottomRight.X)/2;
			Bottom.Y = BottomRight.Y-ht/2;
			Point2D Top;
			Top = new Point2D();
			Top.X = (BottomLeft.X+BottomRight.X)/2;
			Top.Y = TopRight.Y-ht;
			Point2D Left;
			Left = new Point2D();
			// The impeller reaches ht/4 each side of the shaft, 0.375 inch in all when ht is 0.75
			// inch.
			Left.X = Bottom.X - ht/4;
			Left.Y = Bottom.Y;
			Point2D Right;
			Right = new Point2D();
			Right.X = Bottom.X + ht/4;
			Right.Y = Bottom.Y;
			Point2D TopArcLeft;
			TopArcLeft = new Point2D();
			// These four points lie ht/6 outside the side edges, ht/6 inside the shell's top line
			// and the bottom edge minus ht/2. They are the outer corners of the jacket.
			TopArcLeft.Y = BoundingRectangle.Top+ht/2 + ht/6;
			TopArcLeft.X = BoundingRectangle.Right + ht/6;
			Point2D BottomArcLeft;
			BottomArcLeft = new Point2D();
			BottomArcLeft.Y = BoundingRectangle.Bottom-ht/2 - ht/6;
			BottomArcLeft.X = BoundingRectangle.Right + ht/6;	
			Point2D TopArcRight;
			TopArcRight = new Point2D();
			TopArcRight.Y = BoundingRectangle.Top+ht/2 + ht/6;
			TopArcRight.X = BoundingRectangle.Left - ht/6;
			Point2D BottomArcRight;
			BottomArcRight = new Point2D();
			BottomArcRight.Y = BoundingRectangle.Bottom-ht/2 - ht/6;
			BottomArcRight.X = BoundingRectangle.Left - ht/6;
			Point2D Return;
			Return = new Point2D();
			Return.Y = BoundingRectangle.Bottom;
			Return.X = (BoundingRectangle.Left+BoundingRectangle.Right)/2;
			Point2D TopReturn;
			TopReturn = new Point2D();
			TopReturn.Y = BoundingRectangle.Top;
			TopReturn.X = (BoundingRectangle.Right+BoundingRectangle.Left)/2;	
			Point2D BottomLeftDish;
			BottomLeftDish = new Point2D();
			BottomLeftDish.Y = BoundingRectangle.Bottom;
			BottomLeftDish.X = BoundingRectangle.Left;
			Point2D BottomRightDish;
			BottomRightDish = new Point2D();
			BottomRightDish.Y = BoundingRectangle.Bottom;
			BottomRightDish.X = BoundingRectangle.Right;
			Rectangle2D Diameter = new Rectangle2D(TopLeft.X, TopLeft.Y, TopRight.X - TopLeft.X, BottomLeft.Y - TopLeft.Y);
			// TopLid and DishedEnd are full-width rectangles ht tall, vertically centred on the
			// shell top line and on the bottom edge, so a half-ellipse arc in them reaches ht/2
			// past that line.
			Rectangle2D TopLid = new Rectangle2D(TopLeft.X, TopLeft.Y - ht/2, TopRight.X - TopLeft.X, ht);
			Rectangle2D DishedEnd = new Rectangle2D(BottomLeft.X, BottomLeft.Y - ht/2, TopRight.X - TopLeft.X, ht);
			// The shell is an open polyline running down the right side, across the bottom and up
			// the left side. The top is left open for the lid switch to close. It is filled before
			// it is outlined so the outline lies over the fill.
			Polyspline Shell = new Polyspline();
			Line Line1 = new Line(TopRight, BottomRight);
			Line Line2 = new Line (BottomRight, BottomLeft);
			Line Line3 = new Line (BottomLeft, TopLeft);
			Shell.AddToTail(Line1);
			Shell.AddToTail(Line2);
			Shell.AddToTail(Line3);
			engine.FillGeometryPrimitive(Shell);
			engine.DrawGeometryPrimitive(Shell);
			// These start at zero metres and are reused as heat-transfer point offsets in the
			// switch below.
			Point2D location = new Point2D();
			location.X = new MeasurementUnit(0, MeasurementUnitType.Meter);
			location.Y = new MeasurementUnit(-0.2, MeasurementUnitType.Meter);
			Point2D tipLocation = new Point2D();
			tipLocation.X = new MeasurementUnit(0, MeasurementUnitType.Meter);
			tipLocation.Y = new MeasurementUnit(0, MeasurementUnitType.Meter);
			Point2D locationJacket = new Point2D();
			locationJacket.X = new MeasurementUnit(0, MeasurementUnitType.Meter);
			locationJacket.Y = new MeasurementUnit(0, MeasurementUnitType.Meter);

			// Open draws nothing, leaving the shell's top open.
			switch (lid)
			{
				case eLid.Flat:
					engine.DrawLine(TopLeft, TopRight);
					break;
				case eLid.DishedEnd:
					engine.DrawArc(TopLid, 180, 180);
					engine.DrawLine(TopLeft, TopRight);
					break;
				case eLid.Open:
					break;
			}
		
			// Flat draws the bottom edge, and Conical draws two segments meeting at Return on the
			// bottom centre. DishedEnd draws a 180 degree arc in DishedEnd plus the bottom edge.
			switch (bottom)
			{
				case eBottom.Flat:
					engine.DrawLine(BottomLeftDish, BottomLeft);
					engine.DrawLine(BottomRightDish, BottomRight);
					engine.DrawLine(BottomLeftDish, BottomRightDish);
					break;
				case eBottom.Conical:
					engine.DrawLine(BottomLeft, Return);
					engine.DrawLine(Return, BottomRight);
					break;
				case eBottom.DishedEnd:
					engine.DrawArc(DishedEnd, 0, 180);
					engine.DrawLine(BottomLeft, BottomRight);
					break;
			}
          
            switch (agitationEquipment)
            {
                case eAgitatorType.Mechanical:
                    // With a flat bottom, the shaft foot and impeller are lifted a further ht/2.
                    // For ht 0.75 the foot sits 0.75 inch above the bottom edge instead of 0.375.
                    // The lift must come before the motor rectangles, which take their Y from
                    // Bottom.Y.
                    if (bottom == eBottom.Flat)
                    {
                        Left.Y -= ht/2 ;
                        Right.Y -= ht/2 ;
                        Bottom.Y -= ht/2 ;
                    }
                        
                    // Two ht/2 by ht/3 rectangles flank the impeller: one ends at Left.X and the
                    // other starts at Right.X, which equals Bottom.X + ht/4.
                    Rectangle2D motorInside = new Rectangle2D(Left.X - ht/2, Bottom.Y - ht/4, ht/2, ht/3);
                    Rectangle2D motorOutside = new Rectangle2D(Bottom.X + ht/4, Bottom.Y - ht/4, ht/2, ht/3);
                    
                    engine.DrawLine(Top, Bottom);
                    engine.DrawLine(Left, Right);
                    engine.DrawRectangle(motorInside);
                    engine.DrawRectangle(motorOutside);
                    break;
              
                case eAgitatorType.None:
                    break;

                case eAgitatorType.Pneumatic:
                    break;

            }

            // ConnectionPoints follows the heat-transfer choice at each paint, so the points a
            // diagram offers depend on the last DrawShape pass after this value changed.
            switch (heatTransferEquipment)
			{
				// The points are only removed from ConnectionPoints. They stay in
				// heatTransferPoints, so a later Coils or Jacket choice can add them back.
				case eHeatTransferEquipment.None:
					if (heatTransferPtIn != null)
						ConnectionPoints.Remove(heatTransferPtIn);
					if (heatTransferPtOut != null)
						ConnectionPoints.Remove(heatTransferPtOut);
					break;
				case eHeatTransferEquipment.Coils:
					// For ht 0.75, the coil pipe starts 0.422 inch left of the right edge on the
					// bottom line and rises ht/3 = 0.25 inch. From there, arcs ht/8 = 0.094 inch
					// wide step leftward.
					Point2D coilStart = new Point2D(BottomRight.X - ht/2 - ht/16, BottomRight.Y);
					Point2D coilStart1 = new Point2D(coilStart.X, coilStart.Y - ht/3);
					Point2D coil11 = new Point2D(coilStart1.X - ht/8, coilStart1.Y - ht/8);
					Point2D coil12 = new Point2D(coil11.X - ht/8, coil11.Y);
					Point2D coil13 = new Point2D(coil12.X - ht/8, coil11.Y-ht/8);
					Point2D coil14 = new Point2D(coil13.X - ht/8, coil11.Y);
					Point2D coil15 = new Point2D(coil14.X - ht/8, coil11.Y - ht/8);
					Point2D coil16 = new Point2D(coil15.X - ht/8, coil11.Y);
					Point2D coil17 = new Point2D(coil16.X - ht/8, coil11.Y - ht/8);
					Point2D coil18 = new Point2D(coil17.X - ht/8, coil11.Y);
					Point2D sta1 = new Point2D(coil18.X - ht/8, coil18.Y + ht/8);
					Point2D sta2 = new Point2D(sta1.X - ht/8, sta1.Y - ht/8);
					Point2D sta3 = new Point2D(sta2.X, sta2.Y - ht/8);
					Point2D sta4 = new Point2D(sta3.X - ht/8, sta3.Y - ht/8);
					Point2D sta5 = new Point2D(sta4.X - ht/8, sta4.Y - ht/8);
					Point2D sto1 = new Point2D(BottomRight.X + ht, BottomRight.Y - ht/2);
					Point2D sto2 = new Point2D(BottomRight.X + ht/4, BottomRight.Y - ht*3/8);
					Point2D sto3 = new Point2D(BottomRight.X + ht/4, BottomRight.Y);
					Point2D sto4 = new Point2D(BottomLeft.X + ht, BottomLeft.Y - ht/2);
					Point2D sto5 = new Point2D(BottomLeft.X + ht/4, BottomLeft.Y - ht/2);
					Point2D sto6 = new Point2D(BottomLeft.X + ht/4, BottomLeft.Y);
					// Each arc sits in an ht/8 square at its coil point. The sweep alternates
					// between -180 and 180 so consecutive half circles bend opposite ways and form
					// the wave.
					Rectangle2D hat1 = new Rectangle2D (coil11.X, coil11.Y, ht/8, ht/8);
					Rectangle2D hat2 = new Rectangle2D (coil12.X, coil12.Y, ht/8, ht/8);
					Rectangle2D hat3 = new Rectangle2D (coil13.X, coil13.Y, ht/8, ht/8);
					Rectangle2D hat4 = new Rectangle2D (coil14.X, coil14.Y, ht/8, ht/8);
					Rectangle2D hat5 = new Rectangle2D (coil15.X, coil15.Y, ht/8, ht/8);
					Rectangle2D hat6 = new Rectangle2D (coil16.X, coil16.Y, ht/8, ht/8);
					Rectangle2D hat7 = new Rectangle2D (coil17.X, coil17.Y, ht/8, ht/8);
					Rectangle2D hat12 = new Rectangle2D (coil18.X, coil18.Y, ht/8, ht/8);
					Rectangle2D hat13 = new Rectangle2D (sta3.X, sta3.Y, ht/8, ht/8);
					Polyspline symbolCoils = new Polyspline();
					Line pipeOutBottom = new Line(coilStart, coilStart1);
					Arc topHat1 = new Arc(hat1, 0, -180);
					Arc topHat2 = new Arc(hat2, 0, 180);
					Arc topHat3 = new Arc(hat3, 0, -180);
					Arc topHat4 = new Arc(hat4, 0, 180);
					Arc topHat5 = new Arc(hat5, 0, -180);
					Arc topHat6 = new Arc(hat6, 0, 180);
					Arc topHat7 = new Arc(hat7, 0, -180);
					Arc topHat11 = new Arc(hat12, 0, 180);
					Arc Hat12 = new Arc(hat13, 0, -180);
					Line pipeOutLeft = new Line(sta2, sta3);
					// path starts in the bottom left corner

					symbolCoils.AddToTail(pipeOutBottom);
					symbolCoils.AddToTail(topHat1);
					symbolCoils.AddToTail(topHat2);
					symbolCoils.AddToTail(topHat3);
					symbolCoils.AddToTail(topHat4);
					symbolCoils.AddToTail(topHat5);
					symbolCoils.AddToTail(topHat6);
					symbolCoils.AddToTail(topHat7);
					symbolCoils.AddToTail(topHat11);
					symbolCoils.AddToTail(Hat12);
					symbolCoils.AddToTail(pipeOutLeft);
					engine.DrawGeometryPrimitive(symbolCoils);
					// The coil offsets are reset on each paint to X = ∓(ht/2 - ht/16), with Y at
					// 0: -0.328 inch for the inlet and +0.328 inch for the outlet when ht is 0.75.
					// Each point is added if it is missing.
					if (heatTransferPtIn != null)
					{
						locationJacket.Y = new MeasurementUnit(0, MeasurementUnitType.Meter);
						locationJacket.X = new MeasurementUnit(0, MeasurementUnitType.Meter);
						locationJacket.X -= ht/2 - ht/16;
						heatTransferPtIn.Offset = new Point2DExtended(locationJacket);
						if (!ConnectionPoints.Contains(heatTransferPtIn))
							ConnectionPoints.Add(heatTransferPtIn);
					}
					if (heatTransferPtOut != null)
					{
						tipLocation.Y = new MeasurementUnit(0, MeasurementUnitType.Meter);
						tipLocation.X = new MeasurementUnit(0, MeasurementUnitType.Meter);
						tipLocation.X += ht/2 - ht/16;
						heatTransferPtOut.Offset = new Point2DExtended(tipLocation);
						if (!ConnectionPoints.Contains(heatTransferPtOut))
							ConnectionPoints.Add(heatTransferPtOut);
					}

					break;
				case eHeatTransferEquipment.Jacket:
					// A jacket point is given its offset when it is added. For ht 0.75 that offset
					// is X = ∓0.125 inch, inlet negative, and Y = -(ht/2 + ht/6) = -0.5 inch.
					if (heatTransferPtIn != null && !ConnectionPoints.Contains(heatTransferPtIn))
					{
						location.X = new MeasurementUnit(0, MeasurementUnitType.Meter);
						location.X -= ht/6;
						location.Y = new MeasurementUnit(-0, MeasurementUnitType.Meter);
						location.Y -= ht/2 + ht/6;
						ConnectionPoints.Add(heatTransferPtIn);
						heatTransferPtIn.Offset = new Point2DExtended(location);
					}
					if (heatTransferPtOut != null && !ConnectionPoints.Contains(heatTransferPtOut))
					{
						location.X = new MeasurementUnit(0, MeasurementUnitType.Meter);
						location.X += ht/6;
						location.Y = new MeasurementUnit(-0, MeasurementUnitType.Meter);
						location.Y -= ht/2 + ht/6;
						heatTransferPtOut.Offset = new Point2DExtended(location);
						ConnectionPoints.Add(heatTransferPtOut);
					}
					// These shifts happen after the shell is drawn, so they move only the jacket's
					// start points, ht/6 = 0.125 inch in from the shell's top line and bottom edge
					// when ht is 0.75.
					TopRight.Y += ht/6;
					TopLeft.Y += ht/6;
					BottomLeft.Y -= ht/6;
					BottomRight.Y -= ht/6;
					engine.DrawLine( TopRight, TopArcLeft);
					engine.DrawLine(BottomRight, BottomArcLeft);
					engine.DrawLine(TopArcLeft, BottomArcLeft);
					engine.DrawLine(TopLeft, TopArcRight);
					engine.DrawLine(BottomLeft, BottomArcRight);
					engine.DrawLine(BottomArcRight, TopArcRight);
					break;
			}	
		}

		
		protected override void DrawText(IRenderEngine engine)
		{
						
				// The tag is drawn only when it is neither "" nor a single space; other blank
				// text, such as two spaces, is still drawn.
				if (this.equipmentTag != "" && this.equipmentTag != " ")
				{
					RotateTag(engine);
				}

		}

		/// <summary>
		/// Draws the equipment tag centred on EquipmentTagControlPoint, in the element's font, with
		/// a thin box around it, under a rotation transform that is undone afterwards.
		/// </summary>
		private void RotateTag(IRenderEngine engine)
		{
			using (Style letterTagControl = new Style())
			{
				letterTagControl.TextProperties.VerticalAlignment = VerticalAlignment.Bottom;
				letterTagControl.TextProperties.HorizontalAlignment = StringAlignment.Near;
				letterTagControl.OutlineProperties.Weight = LineWeight.Thin;
				// The font is a copy of the element's text font and is disposed when the using
				// block ends, after drawing.
				using (Font scaledFont = new Font(this.Style.TextProperties.Font.Name, this.Style.TextProperties.Font.Size, this.Style.TextProperties.Font.Style))
				{
					letterTagControl.TextProperties.Font = scaledFont;
					engine.Graphics.SetStyle(letterTagControl);
					IRenderGraphics g = engine.Graphics;
					ParagraphText ParaText = new ParagraphText("", Rectangle2D.Empty);
					ParaText.Text = this.equipmentTag;
					Size2D textSize = Rendering.MeasureString(engine, this.equipmentTag);
					// The text box is centred on the tag point. A 0.6 by 0.2 inch text at tag
					// (0.5, 3.0) gets the box (0.2, 2.9, 0.6, 0.2).
					ParaText.BoundingRectangle = new Rectangle2D(this.EquipmentTagControlPoint.X - textSize.Width / 2, this.EquipmentTagControlPoint.Y - textSize.Height / 2, textSize.Width, textSize.Height);
					// With an angle of 0 the rotation about the box centre leaves the text
					// upright. A non-zero angle would turn it about that centre in page
					// coordinates.
					Angle angle = new Angle(0, AngleUnitType.Degree);
					// The saved state is restored after drawing, so the transform and outline
					// weight set here do not carry into later drawing.
					IRenderGraphicsState oldState = g.SaveState();
					TransformOperationQueue op = new TransformOperationQueue();
					Point2D rotationCenter=new Point2D();
					if (ParaText != null)
					{
						rotationCenter = CoordinateConverter.WorldToPage(this, ParaText.BoundingRectangle.Center);


					}
					if (ParaText == null)
					{
						return;

					}
					op.Enqueue(new TransformRotate(angle, rotationCenter));
					g.Transform = op.GetCompositeMatrix(g.UnitType);
					// The box outline is 0.5 mm, independent of the element's own outline weight.
					g.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(.5, MeasurementUnitType.Millimeter));

					CoordinateConverter.WorldToPage(this, ParaText).RenderFill(g);
					CoordinateConverter.WorldToPage(this, ParaText.BoundingRectangle).RenderOutline(g);
					g.RestoreState(oldState);
				}

			}
		}

        /// <summary>
        /// Builds one ParameterList element in node's owner document, appends the parameters in a
        /// fixed order, and then attaches it to node. heatingFluid, coolingFluid and the unit-value
        /// fields must be non-null when this runs.
        /// </summary>
        public void XmlProcessUnit(XmlNode node, XmlDocument doc)       
        {
			XmlElement elemParameterListNode = node.OwnerDocument.CreateElement("ParameterList");
			CycadXml xmlSource = new CycadXml();
			
			xmlSource.AppendXmlNode(elemParameterListNode,  "EquipmentTag", equipmentTag);
			// This uses the processType field, which holds the last value assigned, read from the
			// archive or computed by the ProcessType getter.
			xmlSource.AppendXmlNode(elemParameterListNode,  "Type", processType);
			// Volume is written together with its liquid volume.
			xmlSource.AppendXmlParameterUtilNode(elemParameterListNode,  "Volume", volume.Volume, volume.Unit,volume.VolumeLiquid);
			xmlSource.AppendXmlParameterNode(elemParameterListNode,  "Temperature", temperature.Temperature, temperature.Unit);
			xmlSource.AppendXmlParameterNode(elemParameterListNode,  "Pressure", pressure.Pressure, pressure.Unit);
			xmlSource.AppendXmlParameterNode(elemParameterListNode,  "Volume Utilisation", volumeUtilisation.Percentage, volumeUtilisation.Unit);
			xmlSource.AppendXmlParameterNode(elemParameterListNode,  "Motor Power", motorPower.Power, motorPower.Unit);
			xmlSource.AppendXmlParameterNode(elemParameterListNode,  "Gearbox Efficiency", gearboxEfficiency.Percentage, gearboxEfficiency.Unit);
			xmlSource.AppendXmlParameterNode(elemParameterListNode,  "Energy Balance", energyBalance.ToString(),"");
			xmlSource.AppendXmlParameterNode(elemParameterListNode,  "Heat Transfer Equipment", heatTransferEquipment.ToString(),"");
			xmlSource.AppendXmlParameterNode(elemParameterListNode,  "Heat Transfer Coefficient", heatTransferCoefficient.HeatTransferCoefficient, heatTransferCoefficient.Unit);
			xmlSource.AppendXmlParameterNode(elemParameterListNode,  "Heating Fluid", heatingFluid.Component, "");
			xmlSource.AppendXmlParameterNode(elemParameterListNode,  "Cooling Fluid", coolingFluid.Component, "");


			// A fresh instance only provides the writer; the values written come from
			// evaporationRate.
			EvaporationRateAndUnit evap = new EvaporationRateAndUnit();
			evap.XmlWriteEvaporation(evaporationRate, elemParameterListNode);
			this.reactionExtList.XmlWriteReactions(elemParameterListNode);
			
			node.AppendChild(elemParameterListNode);

        }
		/// <summary>
		/// Writes one row of equipment data into shv, starting one column right of col, and returns
		/// row unchanged. From col+1 the columns are: type, then one cell left untouched, then
		/// temperature, pressure, volume, design volume, material, mass in, mass out, out minus in,
		/// and heat-transfer duty.
		/// </summary>
		public int EquipmentList(int row, int col, SheetView shv)
		{
			int colHeader = col;
			int rowHeader = row;
			colHeader++;

			// An empty equipment type is replaced by processType permanently, not just for this
			// row.
			if (equipmentType == "")
				equipmentType = processType;


			shv.Cells[rowHeader,colHeader].Text = equipmentType;
			colHeader++;
			colHeader++;
			shv.Cells[rowHeader,colHeader].Text = this.Temperature.Temperature + ", " + this.Temperature.Unit;
			colHeader++;
			shv.Cells[rowHeader,colHeader].Text = this.Pressure.Pressure + ", " + this.Pressure.Unit;
			colHeader++;
			shv.Cells[rowHeader,colHeader].Text = VolumeToUnit();
			colHeader++;
			shv.Cells[rowHeader,colHeader].Text = VolumeDesignToUnit();
			colHeader++;
			shv.Cells[rowHeader,colHeader].Text = MaterialsOfConstruction.ToString();
			double flowIn = 0;
			double flowOut = 0;
			// One number cell type with four decimal places is shared by the three mass cells.
			NumberCellType doubleCell = new NumberCellType();
			doubleCell.DecimalPlaces = 4;
			colHeader++;
			flowIn = this.MassToUnit();
			shv.Cells[rowHeader,colHeader].Value = this.MassToUnit();
			shv.Cells[rowHeader,colHeader].CellType = doubleCell;
			colHeader++;
			flowOut = this.MassFromUnit();
			shv.Cells[rowHeader,colHeader].Value = flowOut;
			shv.Cells[rowHeader,colHeader].CellType = doubleCell;
			colHeader++;
			// With 10.0 in and 9.5 out, the cell shows -0.5000.
			shv.Cells[rowHeader,colHeader].Value = flowOut-flowIn;
			shv.Cells[rowHeader,colHeader].CellType = doubleCell;
			colHeader++;
			shv.Cells[rowHeader,colHeader].Text = this.heatTransferDuty.EnergyRate + " " + this.heatTransferDuty.Unit;

			return rowHeader;
		}

		/// <summary>
		/// A new flow calculator is created on each call and is passed this element.
		/// </summary>
		private double MassToUnit()
		{
			MassAndEnergyFlowsProcessUnit mastoUnits = new MassAndEnergyFlowsProcessUnit();
			return mastoUnits.MassToUnit((Custom2DElement)this);
		}

		private double MassFromUnit()
		{
			MassAndEnergyFlowsProcessUnit mas = new MassAndEnergyFlowsProcessUnit();
			return mas.MassFromUnit(this);
		}


		/// <summary>
		/// Formats the calculator's volume with two decimal places followed by its unit text; for
		/// example, 12.3456 becomes "12.35, " followed by the unit.
		/// </summary>
		private string VolumeToUnit()
		{
			MassAndEnergyFlowsProcessUnit vol = new MassAndEnergyFlowsProcessUnit();
			int SigDig = 2;
			string myFormat = "{0:f" + SigDig.ToString() + "}";
			double volume = vol.VolumeToUnit(this);;
			string justVol = vol.ProcessStreamVolumeUnits();
			return (String.Format(myFormat,volume) + ", " + justVol);
		}

		/// <summary>
		/// Same formatting as VolumeToUnit, applied to the design volume.
		/// </summary>
		private string VolumeDesignToUnit()
		{
			MassAndEnergyFlowsProcessUnit vol = new MassAndEnergyFlowsProcessUnit();
			int SigDig = 2;
			string myFormat = "{0:f" + SigDig.ToString() + "}";
			double volume = vol.VolumeDesignToUnit(this);;
			string justVol = vol.ProcessStreamVolumeUnits();
			return (String.Format(myFormat,volume) + ", " + justVol);
		}


		/// <summary>
		/// Writes nothing to pdc and returns the next row, so row 5 gives 6.
		/// </summary>
		public int ProcessDesignCriteria(int Row, SheetView pdc)
		{
			return Row + 1;
		}

		public override bool CanEditText()
		{
			// CycadElement elements are not editable by default.  Change this method to allow text editing
			// and something should be drawn in the DrawText method.
			return false;
		}

	}
}
