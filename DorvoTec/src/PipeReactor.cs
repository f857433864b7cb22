/*
 * Models a reactor as a drawable process-unit symbol. It draws either a rectangle with a
 * serpentine pipe or a plain labelled block, plus an equipment tag that the user can drag.
 * Reactions, volume, operating conditions, energy-balance settings and equipment data live in
 * fields, edited mostly through setters that raise changing and changed events.
 * SerializeObjectInfo and DeserializeObjectInfo must write and read the same fields in the same
 * order, and fields added later are read only behind archive version checks. OnAddToDiagram
 * attaches the connection points and places the tag; OnSizePositionChanged and
 * MoveElementPointCallback keep the tag at the element centre plus a stored offset. The same data
 * also feed an XML parameter list and two spreadsheet reports.
 */
#region Imports
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Xml.Serialization;
using System.Xml;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

using IxdaLio.CycadDOM;
using IxdaLio.Serialization;
using IxdaLio.CycadDOM.Design;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.CycadDOM.Library;
#endregion

namespace DorvoTec
{
	/// <summary>
	/// PipeReactor
	/// </summary>

	[Serializable]
	[CustomElementType("PipeReactor", "Jordan", "Old Library"),
	Description("PipeReactor"),
	CycadElement("Process Unit"),
	TypeConverter(typeof(CycadElementTypeConverter))]

	public class PipeReactor : Custom2DElement, IProcessUnit, IReactor, IDesignPointContainer, IProcessUnitResults, IVolume
	{ 
		#region PipeReactorVariables
		private bool drawAsBlock;
		#endregion 

		#region IProcessUnitVariables
		private bool active = true;
		/// <summary>
		/// Fixed label returned by the Reactions property; the property grid shows it as the entry
		/// that opens the reaction editor.
		/// </summary>
		private string reactions = "Reactions";
		private Reaction reactionSingle;
		private ArrayList reactionList = new ArrayList();
		/// <summary>
		/// Holds the reactions that are serialized, cloned, written to XML and written to the
		/// design-criteria sheet; ReactionList exposes it.
		/// </summary>
		private ReactionExtList reactionExtList = new ReactionExtList();
		/// <summary>
		/// OnAddToDiagram hands this same list object to designpt, so a change made through either
		/// reference is seen through both.
		/// </summary>
		private ArrayList componentsList = new ArrayList();
		private ArrayList selectedList = new ArrayList();
		private VolumeAndUnit volume = new VolumeAndUnit();
		private TemperatureAndUnit temperature = new TemperatureAndUnit();
		private PressureAndUnit pressure = new PressureAndUnit();
		/// <summary>
		/// Written as a short, and output to XML under both ParameterList and EnergyBalanceList.
		/// </summary>
		private eEnergyBalance energyBalance = eEnergyBalance.Isothermal;
		private ValueAndPercentage volumeUtilisation = new ValueAndPercentage();
		/// <summary>
		/// Not set through a property of its own: each read of the HeatTransfer property copies it
		/// from heatTransfer. The value that is serialized and printed by ProcessDesignCriteria is
		/// therefore whatever that getter last saw.
		/// </summary>
		private eHeatTransferEquipment heatTransferEquipment = eHeatTransferEquipment.None;
		/// <summary>
		/// Output to XML twice, once as Model and once as Type.
		/// </summary>
		private eReactorModel reactorModel = eReactorModel.Extent;
		private EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit();
		private EnergyRateAndUnit heatLoss = new EnergyRateAndUnit();
		/// <summary>
		/// Has no initializer. The default constructor fills it with designpt;
		/// DeserializeObjectInfo creates it only when it is still null and the archive lists at
		/// least one point.
		/// </summary>
		private ConnectionPointCollection designPoints;
		private eVesselMaterialsOfConstruction materialsOfConstruction = eVesselMaterialsOfConstruction.MildSteel;
		private eDesignMode designMode = eDesignMode.Design;
		private EnergyLoss heatloss = new EnergyLoss();
		private HeatTransfer heatTransfer = new HeatTransfer();
		/// <summary>
		/// Has no initializer, like designPoints. The default constructor puts the two
		/// heat-transfer points in it, and OnAddToDiagram adds the same two point objects to
		/// ConnectionPoints as well.
		/// </summary>
		private ConnectionPointCollection heatTransferPoints;
		private HeatTransferPoint heatTransferPtIn = new HeatTransferPoint(ConnectionPointType.Input, ElementPointPositionType.LeftTop, "Heat Transfer Inlet");
		private HeatTransferPoint heatTransferPtOut = new HeatTransferPoint(ConnectionPointType.Output, ElementPointPositionType.RightTop, "Heat Transfer Outlet");
		/// <summary>
		/// Created by the first BuildControlPoints call and reused after that, so the element-point
		/// callbacks can recognise the tag handle by reference.
		/// </summary>
		private ControlPoint pTagControlPoint;
		/// <summary>
		/// Tag position, in the coordinates of BoundingRectangle once OnAddToDiagram or
		/// OnSizePositionChanged has set it. The relative (0.5, 0.5) start stands only until then.
		/// </summary>
		private Point2D pTagControlPointLocation = new Point2D(0.5, 0.5, MeasurementUnitType.Relative);
		/// <summary>
		/// Tag position minus the bounding-rectangle centre. Each repositioning rebuilds the tag
		/// position as centre plus this offset, so this is the value that carries the tag through
		/// moves and resizes.
		/// </summary>
		private Point2D pTagControlPointOffset;
		/// <summary>
		/// Number of identical units the symbol stands for; it defaults to 1 and is printed in the
		/// design criteria.
		/// </summary>
		private int numberOf = 1;
		#endregion

		#region Process Unit Points
		/// <summary>
		/// Starts with a relative offset of (0, 0.25); DrawPoints replaces the offset on every draw
		/// with one quarter of the element height.
		/// </summary>
		private ConnectionPoint input1 = new ConnectionPoint(ConnectionPointType.Input, ElementPointPositionType.LeftCenter, new Point2DExtended(new MeasurementUnit(0, MeasurementUnitType.Relative), new MeasurementUnit(0.25, MeasurementUnitType.Relative)), "Inlet");
		/// <summary>
		/// Starts at (0, -0.75); DrawPoints replaces this offset on every draw with minus one
		/// quarter of the element height.
		/// </summary>
		private ConnectionPoint output1 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.RightBottom, new Point2DExtended(new MeasurementUnit(0, MeasurementUnitType.Relative), new MeasurementUnit(-0.75, MeasurementUnitType.Relative)), "Outlet");
		/// <summary>
		/// Held in designPoints and, after OnAddToDiagram, in ConnectionPoints too;
		/// DeserializeObjectInfo reassigns the field from the archive.
		/// </summary>
		private DesignPoint designpt = new DesignPoint(ConnectionPointType.Input, ElementPointPositionType.LeftBottom, "Design Point");
		#endregion

		#region IProcessUnitDataVariables
		/// <summary>
		/// Starts at -1 and is serialized with the other unit data; the grid shows it read-only.
		/// </summary>
		private int processUnitID = -1;
		/// <summary>
		/// Overwritten on every read of ProcessType; EquipmentList and ProcessDesignCriteria copy
		/// it into equipmentType when that is empty.
		/// </summary>
		private string processType = "";
		private string equipmentTag = "";
		private string equipmentType = "";
    private string equipmentDescription = "";
		#endregion

    		/// <summary>
		/// Initializes a new instance of the <see cref="PipeReactor"/> class.
		/// </summary>		
		public PipeReactor()
		{
			//Initialise Outline Properties
			MeasurementUnit size = new MeasurementUnit(0.75, MeasurementUnitType.Point);
            // Sets a 0.75 pt outline weight, used for the symbol's lines.
            Style.OutlineProperties.Weight = new LineWeight(size);

			// create connections points for input, output and design point
			heatTransferPoints = new ConnectionPointCollection((Element)this);
			// The collection was made on the line above, so it is empty here and both
			// heat-transfer points are added.
			if(heatTransferPoints.Count == 0)
			{
				heatTransferPoints.Add(heatTransferPtIn);
				heatTransferPoints.Add(heatTransferPtOut);
			}

			// create connections points for input, output and design point
			designPoints = new ConnectionPointCollection((Element)this);
			// Reads through the DesignPoints property, which returns the designPoints field
			// assigned just above.
			if(DesignPoints.Count == 0)
			{
				designPoints.Add(designpt);
			}
		}


		#region Constructor/Serialization

		/// <summary>
		/// Constructor.
		/// </summary>
		[Description("Constructor.")]
		protected PipeReactor(StructuredDeserializationArchive archive)
			: base(archive)
		{
		}

		/// <summary>
		/// Serializes the object info part for the element.
		/// </summary>
		[Description("Serializes the object info part for the element.")]
		protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
		{
			// Always call the base class first.
			base.SerializeObjectInfo(archive);

			// Write the version number.
			// IProcessUnitVersion is the version of the pipe reactor interface.
			archive.WriteVersion(2, 0, 0, 6); // IProcessUnitVersion

			// From here to the end, the order of writes must match the order of reads in
			// DeserializeObjectInfo exactly. Fields added later sit at the end and are read back
			// only behind version checks.
			archive.WriteObject(this.reactionExtList);
			archive.WriteObject(this.volume);
			archive.WriteObject(this.temperature);
			archive.WriteObject(this.pressure);
			archive.WriteObject(this.volumeUtilisation);
      
			archive.Write((short)this.energyBalance);
			archive.Write((short)this.reactorModel);

			archive.Write((short)this.designMode);

            archive.Write(processUnitID);
            archive.Write(equipmentTag);
            archive.Write(equipmentDescription);
            archive.Write(processType);
            
            archive.Write((short)this.heatTransferEquipment);
			archive.WriteObject(this.heatTransferDuty);

			archive.Write((short)this.materialsOfConstruction);

			// A null collection is written as a count of 0, so the reader still finds a count at
			// this spot. Otherwise the count is followed by that many point objects.
			if(this.heatTransferPoints == null) 
			{
				archive.Write(0);
			}
			else
			{
				archive.Write(heatTransferPoints.Count);
				for(int i = 0; i < heatTransferPoints.Count; i++)
				{
					archive.WriteObject((HeatTransferPoint)heatTransferPoints[i]);
				}
			}

			// Design points use the same count-then-items layout as the heat-transfer points.
			if(this.designPoints == null) 
			{
				archive.Write(0);
			}
			else
			{	
				archive.Write(designPoints.Count);
				for(int i = 0; i < designPoints.Count; i++)
				{
					archive.WriteObject((DesignPoint)designPoints[i]);
				}
			}
			// designpt is written once more on its own after the collection, and the reader takes
			// this copy as the final value of designpt.
			archive.WriteObject(designpt);
			
			// Only the tag position is stored; the reader rebuilds the offset from it.
			DomSerializationHelper.WritePoint2D(archive, pTagControlPointLocation);

			archive.WriteObject(this.heatloss);
			archive.WriteObject(this.heatTransfer);

			// These four fields were added later, and the reader reads each one only when the
			// archive version is past its threshold.
			archive.Write(this.numberOf);

			archive.Write(this.drawAsBlock);

			archive.Write(this.equipmentType);

			archive.Write(this.active);
		}
		
		/// <summary>
		/// Deserializes the object info part for the element.
		/// </summary>
		[Description("Deserializes the object info part for the element.")]
		protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
		{
			// Always call the base class first.
			base.DeserializeObjectInfo(archive);

			// Read the version number.
			int version = archive.ReadVersion(2, 0, 0, 6); // IProcessUnitVersion
			if(version < DottedVersion.BuildVersion(2, 0, 0, 0))
			{
				int reactionCount;
				reactionCount = archive.ReadInt32();
				for(int i=0;i<reactionCount;i++)
				{
					// The as cast gives null when the object read is not a Reaction, and that null
					// is still added to the list.
					reactionExtList.ReactionList.Add(archive.ReadObject() as Reaction);
				}
			}else{
				// Replaces the list made by the field initializer; the as cast gives null if the
				// archive holds a different type.
				reactionExtList = archive.ReadObject() as ReactionExtList;
			}
			volume = archive.ReadObject() as VolumeAndUnit;
			temperature = archive.ReadObject() as TemperatureAndUnit;
			pressure = archive.ReadObject() as PressureAndUnit;
			volumeUtilisation = archive.ReadObject() as ValueAndPercentage;
      
			energyBalance = (eEnergyBalance)(short) archive.ReadInt32();
			reactorModel = (eReactorModel)(short) archive.ReadInt32();

			designMode = (eDesignMode)(short) archive.ReadInt32();

			this.processUnitID = archive.ReadInt32();
            this.equipmentTag = archive.ReadString();
            this.equipmentDescription = archive.ReadString();
            this.processType = archive.ReadString();

			heatTransferEquipment = (eHeatTransferEquipment)(short) archive.ReadInt32();
			heatTransferDuty = archive.ReadObject() as EnergyRateAndUnit;

			materialsOfConstruction = (eVesselMaterialsOfConstruction)(short) archive.ReadInt32();
			
			// Count of heat-transfer points that follow in the archive.
			int count = 0;
			count = archive.ReadInt32();
			
			// If the collection is null and the archive holds points, a collection is made so that
			// the points can be read. With a count of 0 the collection may stay null, which
			// mirrors what SerializeObjectInfo writes for a null collection.
			if(heatTransferPoints == null && count > 0)
			{
				heatTransferPoints = new ConnectionPointCollection(this);
			}

			// When the collection already exists, the points read are appended after any points it
			// already holds.
			if(heatTransferPoints != null)
			{
				for(int i = 0; i<count; i++)
				{
					HeatTransferPoint heatTransferPt = archive.ReadObject() as HeatTransferPoint;
					if(heatTransferPoints != null)
					{
						heatTransferPoints.Add(heatTransferPt);
					}
				}
			}

			count = 0;
			count = archive.ReadInt32();
			// Same scheme for design points; each point read passes through designpt on its way
			// into designPoints.
			if(designPoints == null && count > 0)
			{
				designPoints = new ConnectionPointCollection(this);
			}
			if(designPoints != null)
			{
				for(int i = 0; i<count; i++)
				{
					designpt = archive.ReadObject() as DesignPoint;
					if(designPoints != null)
					{
						designPoints.Add(designpt);
					}
				}
			}
			
			// Reads the separately written design point. It ends up as designpt, the object that
			// OnAddToDiagram adds to ConnectionPoints.
			designpt = archive.ReadObject() as DesignPoint;
			
			this.pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
			// The tag's offset is not written: it is taken back from the place read, from the
			// centre OnSizePositionChanged places the tag from.
			this.pTagControlPointOffset = new Point2D(this.pTagControlPointLocation - this.BoundingRectangle.Center);
			
			if(version == DottedVersion.BuildVersion(1, 0, 0, 1))
			{
				this.heatLoss = archive.ReadObject() as EnergyRateAndUnit;
			}

			if(version > DottedVersion.BuildVersion(1, 0, 0, 1))
			{
				this.heatloss = archive.ReadObject() as EnergyLoss;
				this.heatTransfer = archive.ReadObject() as HeatTransfer;
			}

			if(version > DottedVersion.BuildVersion(1, 0, 0, 2))
			{
				this.numberOf = archive.ReadInt32();
			}

			if(version > DottedVersion.BuildVersion(1, 0, 0, 3))
			{
				this.drawAsBlock = archive.ReadBoolean();
			}

			if(version > DottedVersion.BuildVersion(1, 0, 0, 4))
			{
				this.equipmentType = archive.ReadString();
			}

			if(version > DottedVersion.BuildVersion(1, 0, 0, 5))
			{
				this.active = archive.ReadBoolean();
      }
		}
		
		/// <summary>
		/// Copies the source object information to the target (this) object.
		/// </summary>
        protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		{
			// Always call the base class first.
            base.CloneInternals(shallowCopy, resetNontransferableData);

			// Returns right after the base copy when the target is not a PipeReactor. Otherwise
			// the measurement objects, style and heat models are cloned, and enums, strings and
			// tag points are assigned. Volume, Temperature, Pressure, EnergyBalance, Style,
			// HeatTransfer and HeatLoss go through the copy's setters, which raise its change
			// events when the value differs. The other fields are set directly, without events.
			if(!(shallowCopy is PipeReactor))
			{
				return;
			}

			(shallowCopy as PipeReactor).reactionExtList = (ReactionExtList) this.reactionExtList.Clone();
			(shallowCopy as PipeReactor).Volume = (VolumeAndUnit) this.Volume.Clone();
			(shallowCopy as PipeReactor).Temperature = (TemperatureAndUnit) this.Temperature.Clone();
			(shallowCopy as PipeReactor).Pressure = (PressureAndUnit) this.Pressure.Clone();
			(shallowCopy as PipeReactor).EnergyBalance = this.energyBalance;
			(shallowCopy as PipeReactor).reactorModel = this.reactorModel;
			(shallowCopy as PipeReactor).designMode = this.designMode;
			(shallowCopy as PipeReactor).equipmentTag = this.equipmentTag;
            (shallowCopy as PipeReactor).equipmentDescription = this.equipmentDescription;
            (shallowCopy as PipeReactor).ProcessType = this.processType;
			(shallowCopy as PipeReactor).heatTransferEquipment = this.heatTransferEquipment;
			(shallowCopy as PipeReactor).heatTransferDuty = (EnergyRateAndUnit) this.heatTransferDuty.Clone();
			(shallowCopy as PipeReactor).Style = (Style)this.Style.Clone();
			(shallowCopy as PipeReactor).EquipmentType = this.equipmentType;
			(shallowCopy as PipeReactor).HeatTransfer = (HeatTransfer)this.heatTransfer.Clone();
			(shallowCopy as PipeReactor).HeatLoss = (EnergyLoss)this.heatloss.Clone();
			(shallowCopy as PipeReactor).pTagControlPointLocation = this.pTagControlPointLocation;
			(shallowCopy as PipeReactor).pTagControlPointOffset = pTagControlPointOffset;
		}

		#endregion


		#region Element

		/// <summary>
		/// Text representation of the element.
		/// </summary>
		[Browsable(false)]
		public override string FriendlyTypeName
		{
			get 
			{
				// Fixed type name used wherever the element's type is shown.
				return "PipeReactor";
			}
		}

		/// <summary>
		/// The description of this element.
		/// </summary>
		[Browsable(false)]
		public override string Description
		{
			get
			{
				return "PipeReactor";
			}
		}

		#endregion


	  #region Appearance
		/// <summary>
		/// Redeclared with new so the grid lists it under Appearance with these attributes. When
		/// DrawAsBlock is true, DrawShape draws this text inside the block.
		/// </summary>
		[Category("Appearance")]
		[Description("Text description that is drawn when the unit is drawn as a block.")]
		[Hookable(true)]
		[Recordable(true)]
		[InvalidateOnChanged(true)]
		[MergableProperty(false)]
    [CycadElement]
		public new string Text 
		{
			get 
			{
				return base.Text;
			}
			set 
			{
                // The changing event fires before the value is stored and the changed event after
                // the repaint request; nothing fires when the value is unchanged. Visible, Size,
                // Opacity and PinPoint follow the same order.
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
		/// Serialized with the element; switching it repaints, so the symbol redraws in the other
		/// style.
		/// </summary>
		[Category("Appearance")]
		[Description("Draw the unit as a block. Used when the drawing type is a Block Flow Diagram")]
    [CycadElement]
		public bool DrawAsBlock
		{
			get 
			{
				return drawAsBlock;
			}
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

		/// <summary>
		/// Redeclared only to add the Appearance category and attributes; the value itself lives in
		/// the base class.
		/// </summary>
		[Category("Appearance")]
		[Description("Visibility")]
		[Hookable(true)]
		[Recordable(true)]
		[InvalidateOnChanged(true)]
		[MergableProperty(false)]
        [CycadElement]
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
        [CycadElement]
        public new Style Style
        {
            get
            {
                return base.Style;
            }
            set
            {
                // Compares against the Style getter, which returns base.Style, so this is the same
                // check as in the other setters.
                if (this.Style != value)
                {
                    RaisePropertyChangingEvent("Style", true);
                    base.Style = value;
                    Invalidate();
                    RaisePropertyChangedEvent("Style", true);
                }
            }
        }

        /// <summary>
        /// Read-only here; layers are changed through the returned collection.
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
        /// Gets or sets the Size of this element.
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
        /// Gets or sets the Opacity of this element.
        /// opacity range is from 0.0 to 1.0 where 0 is transparent and 1 is opaque.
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
                    // Call property change notification methods
                    RaisePropertyChangingEvent("Opacity", false);

                    // Modify the actual property value (point to any Style associated with children as required).
                    // Give the object the chance to update itself.
                    base.Opacity = value;

                    // Give the element the chance to update the rendering list.
                    Invalidate();

                    // Raise the property changed notifications.
                    RaisePropertyChangedEvent("Opacity", false);
                }
            }
        }

        /// <summary>
        /// Gets or sets the PinPoint of this element.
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
                    // Call property change notification methods

                    RaisePropertyChangingEvent("Pinpoint", false);

                    // Modify the actual property value (point to any Style associated with children as required).
                    // Give the object the chance to update itself.
                    base.PinPoint = value;

                    // Give the element the chance to update the rendering list.
                    Invalidate();

                    // Raise the property changed notifications.
                    RaisePropertyChangedEvent("Pinpoint", false);

                }
            }
        }
        #endregion


	  #region EnergyBalance
		/// <summary>
		/// Provides access to the heat transfer calculations.
		/// </summary>
		[Category("EnergyBalance")]
		[Description("Set the information required in order to calculate the heat transfer to the equipment.")]
        [CycadElement]
		public HeatTransfer HeatTransfer
		{
			get
			{
					// Every read copies the equipment choice from the HeatTransfer object into
					// heatTransferEquipment and requests a repaint. Edits made inside that object
					// reach the serialized and reported field only when something reads this
					// property.
					heatTransferEquipment = heatTransfer.HeatTransferEquipment;
					this.Invalidate();
					return heatTransfer;
			}
			set
			{
				// Replaces the object and raises events, but neither syncs heatTransferEquipment
				// nor repaints; the next read of the property does both.
				if (heatTransfer != value)
				{
					RaisePropertyChangingEvent("HeatTransfer");
					heatTransfer = value;
					RaisePropertyChangedEvent("HeatTransfer");
				}
			}
		}
		/// <summary>
		/// Provides access to the heat lost or gained from the environment
		/// </summary>
		[Category("EnergyBalance")]
		[Description("Sets the amount or returns the calculated amount of heat lost or gained from the environment.")]
        [CycadElement]
		public EnergyLoss HeatLoss
		{
			get
			{
				// Returns heatloss, the EnergyLoss model, not the older heatLoss field.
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
		#endregion
        
        #region ProcessUnit
        [Category("Process Unit")]
        [Description("Connection points for the connection of input and output streams to the unit")]
        [CycadElement]
        public new ConnectionPointCollection ConnectionPoints
        {
            get
            {
                // Starts empty and is filled by OnAddToDiagram.
                return base.ConnectionPoints;
            }
        }

        [Category("Process Unit"), CycadElement, Description("The number of pieces of equipment that is represented by this symbol.")]
        public int NumberOf
        {
            get
            {
                return numberOf;
            }
            set
            {
                // Raises both events on every set, even when the value is the same, and applies no
                // range check, so zero or negative counts are stored as given.
                RaisePropertyChangingEvent("NumberOf", false);
                numberOf = value;
                RaisePropertyChangedEvent("NumberOf", false);
            }
        }

		[Browsable(false)]
		public DesignPoint DesignPoint
		{
			get
			{
                // Setting this replaces only the field; designPoints and ConnectionPoints keep
                // whatever point object they already hold.
                return designpt;
			}
			set
			{
				if (designpt != value)
				{
					designpt = value;
				}
			}
		}

		/// <summary>
		/// Gets and sets the Pipe Reactor ComponentDetail.
		/// </summary>
		[Category("Process Unit")]
		public ConnectionPointCollection DesignPoints
		{
			get
			{
				// Setting this raises no events and does not touch ConnectionPoints.
				return designPoints;
			}
			set
			{
				if (designPoints != value)
				{
					designPoints = value;
				}
			}
		}

        /// <summary>
        /// Gets and sets the Components.
        /// </summary>
        [Category("Process Unit")]
        [Browsable(false)]
        public ArrayList ComponentsList
        {
            get
            {
                // Replacing the list after OnAddToDiagram leaves designpt holding the previous
                // list object.
                return componentsList;
            }
            set
            {
                componentsList = value;
            }
        }

        /// <summary>
        /// Gets and sets the selected compounds.
        /// </summary>
        [Browsable(false)]
        public ArrayList SelectedList
        {
            get
            {
                // Both branches return the field, null included.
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
                    // The events use the name "Selected", not the property name.
                    RaisePropertyChangingEvent("Selected", true);
                    selectedList = value;
                    RaisePropertyChangedEvent("Selected", true);
                }
            }
        }

        /// <summary>
        /// Sets whether the unit is to be calculated.
        /// </summary>
        [Description("Set whether the unit is to be calculated."), CycadElement, Category("Calculation")]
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

        #endregion

        #region IProcessUnit Data Attributes
        /// <summary>
        /// Sets and Gets the ProcessUnitID value.
        /// </summary>
        /// 

        [Category("Process Unit"), ReadOnly(true), Description("Gets or sets the ProcessUnitID value.")]
        [CycadElement]
        public int ProcessUnitID
        {
            get
            {
                // Shown read-only in the grid, but code can still set it; the setter raises no
                // events.
                return processUnitID;
            }
            set
            {
                if (processUnitID != value)
                {
                    processUnitID = value;
                }
            }
        }

        /// <summary>
        /// Sets and Gets the Process Type.
        /// </summary>
        /// 
        [Category("Process Unit"),Description("Gets or sets the Process Type."), CycadElement]
        public string ProcessType
        {
					get
					{
          	// Recomputes the value on every read and stores it. The result is the part of
          	// ToString() between the first and second '.', so "A.B.C" gives "B". A value set
          	// through the setter therefore lasts only until the next read. A string with no '.'
          	// splits into one element, and index 1 then throws IndexOutOfRangeException.
          	string typeString = this.ToString();
        		string[] strings2Array = { "", ""};
        		strings2Array = typeString.Split(new char[] { '.' });
						processType = strings2Array[1];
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

        [Category("Process Unit"), Description("Gets or sets the ProcessUnitID value.")]
        [CycadElement]
        [Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
        public string EquipmentTag
        {
					get
					{
						// DrawText draws this at the tag control point; the setter repaints but
						// raises no events.
						return equipmentTag;
					}
					set
					{
                if (equipmentTag != value)
                {
                    equipmentTag = value;
                    Invalidate();
                }
					}
        }
        
        [Category("Process Unit"), Description("A description of the equipment."), CycadElement]
        [Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
        public string EquipmentDescription
        {
					get
					{
						// Serialized and cloned with the element; the setter repaints but raises
						// no events.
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
        [Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
        public string EquipmentType
				{
					get
					{
						// When this is empty, EquipmentList and ProcessDesignCriteria fill it from
						// processType, and that value stays and gets serialized.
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

        [Category("Reactions"), Description("Gets or sets the ProcessUnitID value.")]
        public eReactorModel ReactorModel
        {
            get
            {
                // The setter assigns without a change check or events.
                return reactorModel;
            }
            set
            {
                reactorModel = value;
            }
        }

        [Category("Calculation"), Description("Sets the calculation mode.")]
        public eDesignMode DesignMode
        {
            get
            {
                // The setter changes the field only, with no events.
                return designMode;
            }
            set
            {
                if (designMode != value)
                {
                    designMode = value;
                }
            }
        }

        /// <summary>
        /// Opens a dialog to edit the reactions associated with the reactor.
        /// </summary>
        [XmlIgnore()]
        [Category("Calculation")]
        [Description("Reactions Property Editor")]
        [Hookable(true)]
        [InvalidateOnChanged(true)]
        [MergableProperty(false)]
        [CycadElement]
        [Editor(typeof(UIReactionEventEditor), typeof(UITypeEditor))]
        public string Reactions
        {
            get
            {
                // Read-only label. Editing is done by UIReactionEventEditor through the grid, and
                // XmlIgnore keeps this property out of XML serialization.
                return reactions;
            }
        }

        /// <summary>
        /// Gets and sets the Reactions ReactionExtList object.
        /// </summary>
        [Browsable(false)]
         public ReactionExtList ReactionList
        {
            get
            {
                // Both branches return the field, null included.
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
                if (reactionExtList != value)
                {
                    RaisePropertyChangingEvent("ReactionList", true);
                    reactionExtList = value;
                    RaisePropertyChangedEvent("ReactionList", true);
                }
            }
        }

        /// <summary>
        /// Sets the Volume and Volume Unit.
        /// </summary>
        [Category("Calculation")]
        [Description("PipeReactor Volume")]
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged(true)]
        [CycadElement]
        public VolumeAndUnit Volume
        {
            get
            {
                // Volume, Unit and VolumeLiquid from this object make up the XML Volume entry;
                // Volume and Unit also appear in both reports.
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
        /// Sets the Temperature and Temperature Unit.
        /// </summary>
        [Category("Operating Conditions")]
        [Description("PipeReactor Temperature")]
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged(true)]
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

        /// <summary>
        /// Sets the Pressure and Pressure Unit.
        /// </summary>
        [Category("Operating Conditions")]
        [Description("PipeReactor Pressure")]
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged(true)]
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

        /// <summary>
        /// Sets and gets the Energy Balance option  for the reactor.
        /// </summary>
        [Category("EnergyBalance")]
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
		[Category("EnergyBalance")]
		[CycadElement]
		public EnergyRateAndUnit HeatTransferDuty
		{
			get
			{
				// Written to XML as Heat Duty and shown in the last column of EquipmentList.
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
		[Category("Vessel"), Description("Vessel materials of construction")]
		[Hookable(true)]
		[Recordable(true)]
		[InvalidateOnChanged(true)]
		[CycadElement]
		public eVesselMaterialsOfConstruction MaterialsOfConstruction
		{
			get
			{
				// Defaults to MildSteel; printed in both spreadsheet reports.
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
		#endregion

    #region Positioning

    /// <summary>
    /// Position of the TagControlPoint
    /// </summary>
    [Category("Process Unit")]
    [ReadOnly(true)]
    [Description("Position of the TagControlPoint")]
    public Point2D EquipmentTagControlPoint
		{
			get
			{
					// The tag's current location, which DrawText uses to centre the tag box.
					return pTagControlPointLocation;
			}
			set
			{
					Point2D newEquipmentTagPosition = value;
				// Wraps the change in property events named "pTagControlPoint" and in
				// size/position events, but leaves the offset untouched. A location set here
				// directly is replaced by centre plus offset at the next OnSizePositionChanged.
				// MoveElementPointCallback sets the offset before calling this setter, so a drag
				// stays where it was dropped.
				if (pTagControlPointLocation != newEquipmentTagPosition)
				{
						RaisePropertyChangingEvent("pTagControlPoint");
						RaiseSizePositionChangingEvent();
						pTagControlPointLocation = newEquipmentTagPosition;
						RaiseSizePositionChangedEvent();
					RaisePropertyChangedEvent("pTagControlPoint");
				}
			}
		}
		#endregion

    #region ElementPoints
		/// <summary>
		/// Builds the specified list to contain the ElementPoints that appear on the Element.
		/// </summary>
		protected override ControlPointCollection BuildControlPoints()
		{
      ControlPointCollection list = base.BuildControlPoints();
       
      // The tag handle is created once and added to every list that is built.
      if (pTagControlPoint == null)
      {
        pTagControlPoint = new ControlPoint(ElementPointPositionType.AtBottom,Point2DExtended.Empty);
        pTagControlPoint.FillColor = Color.Yellow;
      }
      list.Add(pTagControlPoint);
      
      return list;
		}
		
		/// <summary>
		/// Provides a gateway to dynamic attachment callback function GetElementPointLocationCallback.
		/// </summary>
		public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
		{
			// Only the tag handle uses the callback route, so its position comes from
			// GetElementPointLocationCallback, which returns the stored tag location; every other
			// point goes to the base class.
			if (elementPoint == this.pTagControlPoint)
			{
				return true;
			}

			return base.GetElementPointCallbackSupported(elementPoint);
		}
	
		/// <summary>
		/// Provides a custom implementation for element points that support dynamic connection points.
		/// </summary>
		public override Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
		{
			if (elementPoint == this.pTagControlPoint)
			{
				return this.pTagControlPointLocation;
			}

			return base.GetElementPointLocationCallback(elementPoint);
		}

		/// <summary>
		/// Provides a yes/no answer to the question: Does this element allow a certain type of dynamic attach point to move to a certain location?
		/// </summary>
		public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset)
		{
			// Allows every element point to move and leaves offset unchanged, whatever
			// allowAdjustingOffset says.
			return true;
		}
		
		/// <summary>
		/// Provides a custom implementation for element points that support dynamic connection points.
		/// </summary>
		public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
		{
			if (elementPoint == this.pTagControlPoint)
			{
				// Example: with the centre at (100, 50) and the tag at (100, 65), a drag of (10,
				// 5) moves the tag to (110, 70) and stores the offset (10, 20) before the setter
				// runs.
				Point2D controlPoint = this.EquipmentTagControlPoint;
				controlPoint.Offset((Point2D)offset);
				pTagControlPointOffset.X = controlPoint.X - BoundingRectangle.Center.X;
				pTagControlPointOffset.Y = controlPoint.Y - BoundingRectangle.Center.Y;
				this.EquipmentTagControlPoint = controlPoint;
			}
		}

		/// <summary>
		/// Adds the element to a document.
		/// </summary>
		protected override void OnAddToDiagram(Document document)
		{
			base.OnAddToDiagram (document);
			// Hands the same components list object to the design point.
			designpt.ComponentsList = this.componentsList;
			// Points are added only when the collection is empty, so a second call adds no
			// duplicates. The order is inlet, outlet, heat-transfer in, heat-transfer out, then
			// design point; the last three are the same objects held in heatTransferPoints and
			// designPoints.
			if(this.ConnectionPoints.Count == 0)
			{
        this.ConnectionPoints.Add(this.input1);
        this.ConnectionPoints.Add(this.output1);
				this.ConnectionPoints.Add(heatTransferPtIn);
				this.ConnectionPoints.Add(heatTransferPtOut);
				this.ConnectionPoints.Add(this.designpt);
			}
			
            // move attachment points to default locations
            Point2D newEquipmentTagPosition = this.BoundingRectangle.Center;
			// While no offset is stored, puts the tag one and a half half-heights below the
			// centre; for a height of 20 the offset is 15. A stored offset (a copy's, or one
			// dragged before) is kept.
			if (pTagControlPointOffset == new Point2D())
				pTagControlPointOffset.Y += this.BoundingRectangle.Height / 2 * 1.5;
			// The location is centre plus offset; for example, centre (100, 50) with offset (0,
			// 15) gives (100, 65).
			newEquipmentTagPosition.Offset(pTagControlPointOffset);
			pTagControlPointLocation = newEquipmentTagPosition;
			
            PositionConnectionPoints();
		}

		
		protected override void OnSizePositionChanged(EventArgs e)
		{
			base.OnSizePositionChanged (e);
			// A size still in pixels (not sized yet) is replaced with a 1.75 by 1 inch size so the symbol keeps its
			// wide aspect.
			if(base.Size.GetUnitType() == MeasurementUnitType.Pixel)
			{
				base.Size = new Size2D(new MeasurementUnit(1.75,MeasurementUnitType.Inches),new MeasurementUnit(1, MeasurementUnitType.Inches));
			}

      // Rebuilds the tag position after every size or position change, after the pixel-size
      // replacement above. For example, centre (200, 100) with offset (10, 20) gives (210, 120),
      // so the tag follows the element as it moves.
      Point2D newEquipmentTagPosition = new Point2D(this.BoundingRectangle.Center.X, this.BoundingRectangle.Center.Y);
      newEquipmentTagPosition.X = newEquipmentTagPosition.X + pTagControlPointOffset.X;
      newEquipmentTagPosition.Y = newEquipmentTagPosition.Y + pTagControlPointOffset.Y;
      pTagControlPointLocation = newEquipmentTagPosition;
		}

        /// <summary>
        /// Initial position the connection points of the pipe reactor.
        /// </summary>
        private void PositionConnectionPoints()
        {
        }

		#endregion

		#region Drawing
		
		/// <summary>
		/// Gets and sets a single reaction.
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
		/// Draws the shape for the pipe reactor.
		/// </summary>
		protected override void DrawShape(IRenderEngine engine)
		{
			if (drawAsBlock)
			{
				// Fills first and outlines second, so the border is drawn over the fill.
				Rendering.FillGeometryPrimitive(engine, BoundingRectangle);
                Rendering.DrawGeometryPrimitive(engine, BoundingRectangle);
				
				IRenderGraphics graphics = engine.Graphics;
				Angle rotation = new Angle(0, AngleUnitType.Degrees);
				// Saves the graphics state so that the transform set below is undone by
				// RestoreState once the text is drawn.
				IRenderGraphicsState orignalState = graphics.SaveState();

				TransformOperationQueue aq = new TransformOperationQueue();

				Point2D center = new Point2D();

				// Lays the element's Text out over the whole bounding rectangle.
				ParagraphText par = new ParagraphText(this.Text, Rectangle2D.Empty);
				if(par != null)
				{
					Size2D size = Rendering.MeasureString(engine, par.Text);
					Rectangle2D oldSize = new Rectangle2D(this.BoundingRectangle.Center.X - size.Width / 2,this.BoundingRectangle.Center.Y - size.Height / 2,size.Width,size.Height);
					par.BoundingRectangle = this.BoundingRectangle;

					center = par.BoundingRectangle.Center;
					// Sets a rotation of 0 degrees about the text centre as the graphics
					// transform.
					aq.Enqueue(new TransformRotate(rotation, center));
					graphics.Transform = aq.GetCompositeMatrix(graphics.UnitType);
					
					Point2D test = new Point2D();
					test.X = par.BoundingRectangle.Center.X;
					test.Y = par.BoundingRectangle.Center.Y;
					// Passes the centre through GetTransformedPoint, then centres a rectangle of
					// the element's own size on the result to place the text.
					test = GetTransformedPoint(test);
					oldSize = new Rectangle2D(test.X - this.BoundingRectangle.Width/2, test.Y - this.BoundingRectangle.Height/2, this.BoundingRectangle.Width, this.BoundingRectangle.Height);
					par.BoundingRectangle = oldSize;
					// Converts the paragraph to page coordinates before filling the text.
					CoordinateConverter.WorldToPage(this, par).RenderFill(graphics);

				}

				graphics.RestoreState(orignalState);
			}
			else
			{

				MeasurementUnit width = new MeasurementUnit(0); 

				// The step unit is a quarter of the height. Example for a 70-by-40 box at (0, 0):
				// the unit is 10. The top run goes from (0, 10) to (60, 10), the middle run from
				// (60, 20) back to (10, 20), and the bottom run from (10, 30) to (70, 30).
				width = (this.BoundingRectangle.Bottom - this.BoundingRectangle.Top)/4;

				Point2D topleftedge = new Point2D();
				topleftedge.Y = this.BoundingRectangle.Top + width;
				topleftedge.X = this.BoundingRectangle.Left;

				Point2D toprightedge = new Point2D();
				toprightedge.Y = this.BoundingRectangle.Top + width;
				toprightedge.X = this.BoundingRectangle.Right - width;

				Point2D bottomleftedge = new Point2D();
				bottomleftedge.Y = this.BoundingRectangle.Bottom - width;
				bottomleftedge.X = this.BoundingRectangle.Left + width;

				Point2D bottomrightedge = new Point2D();
				bottomrightedge.Y = this.BoundingRectangle.Bottom - width;
				bottomrightedge.X = this.BoundingRectangle.Right;

				Point2D bottomright = new Point2D();
				bottomright.Y = this.BoundingRectangle.Bottom - width * 2;
				bottomright.X = this.BoundingRectangle.Right - width;

				Point2D bottomleft = new Point2D();
				bottomleft.Y = this.BoundingRectangle.Bottom - width * 2;
				bottomleft.X = this.BoundingRectangle.Left + width;

				// Each arc rectangle is one unit square and sits across a turn. In the 70-by-40
				// example, arc1 spans x 55 to 65 and y 10 to 20 on the right, joining the top and
				// middle runs. arc2 spans x 5 to 15 and y 20 to 30 on the left, joining the middle
				// and bottom runs.
				Rectangle2D arc1 = new Rectangle2D(toprightedge.X - width / 2, toprightedge.Y, width, width);
				Rectangle2D arc2 = new Rectangle2D(bottomleftedge.X - width / 2, bottomleftedge.Y - width, width, width);
		
				Rendering.DrawRectangle(engine, BoundingRectangle);
                Rendering.FillRectangle(engine, BoundingRectangle);

				Rendering.DrawLine(engine, topleftedge, toprightedge);
				Rendering.DrawLine(engine, bottomleft, bottomright);
				Rendering.DrawLine(engine, bottomleftedge, bottomrightedge);
				Rendering.DrawArc(engine, arc1, 270, 180);
				Rendering.DrawArc(engine, arc2, 90, 180);
				// The outline is drawn again last, so the border sits over the fill and the pipe
				// lines.
				Rendering.DrawRectangle(engine, BoundingRectangle);
			}}

		/// <summary>
		/// Render the ProcessUnits attribution 
		/// </summary>
		protected override void DrawText(IRenderEngine engine)
		{
			// Draws the tag only when it is neither "" nor a single space.
			if (equipmentTag != "" && equipmentTag != " ")
			{
				RotateTag(engine);
			}
		}

		private void RotateTag(IRenderEngine engine)
		{
			// The temporary style and the font copied from the element's style are disposed when
			// their using blocks end.
			using (Style style = new Style())
			{
				style.TextProperties.VerticalAlignment = VerticalAlignment.Center;
				style.TextProperties.HorizontalAlignment = StringAlignment.Near;
                style.OutlineProperties.Weight = LineWeight.Thin;
				using (Font newFont = new Font(this.Style.TextProperties.Font.Name, this.Style.TextProperties.Font.Size, this.Style.TextProperties.Font.Style))
				{
					style.TextProperties.Font = newFont;
					engine.Graphics.SetStyle(style);

					IRenderGraphics graphics = engine.Graphics;
                    ParagraphText text = new ParagraphText("", Rectangle2D.Empty);
					text.Text = this.equipmentTag;
					Size2D size = Rendering.MeasureString(engine, this.equipmentTag);
					// Sizes the box to the measured tag and centres it on the tag control point.
					// For example, a tag point at (100, 65) with a 30-by-10 measurement gives the
					// box (85, 60, 30, 10).
					text.BoundingRectangle = new Rectangle2D(this.EquipmentTagControlPoint.X - size.Width/2, this.EquipmentTagControlPoint.Y - size.Height/2, size.Width, size.Height);

					Angle rotation = new Angle(0, AngleUnitType.Degrees);
					IRenderGraphicsState orignalState = graphics.SaveState();

					TransformOperationQueue aq = new TransformOperationQueue();

					Point2D center = new Point2D();
					if (text != null)
					{
                        // Converts the centre to page coordinates, matching the page graphics that
                        // receive the 0-degree rotation below.
                        center = CoordinateConverter.WorldToPage(this, text.BoundingRectangle.Center);
					}

					if (text == null)
					{
						return;
					}
					
					aq.Enqueue(new TransformRotate(rotation, center));
					graphics.Transform = aq.GetCompositeMatrix(graphics.UnitType);
					// The box outline is drawn at 0.5 pt.
					graphics.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.5,MeasurementUnitType.Point));
					
                    // Fills the text first, then outlines the box, each converted from world to
                    // page coordinates.
                    CoordinateConverter.WorldToPage(this, text).RenderFill(graphics);
					CoordinateConverter.WorldToPage(this, text.BoundingRectangle).RenderOutline(graphics);

					// Restores the saved state so the transform and outline weight set above do
					// not carry over to later drawing.
					graphics.RestoreState(orignalState);
				}
			}
		}

		/// <summary>
		/// Render the ProcessUnits contents
		/// </summary>
		protected override void Draw(IRenderEngine engine)
		{
			// Adds nothing to the base drawing.
			base.Draw(engine);
		}

		protected override void DrawPoints(IRenderEngine engine)
		{
			MeasurementUnit width = new MeasurementUnit(0, MeasurementUnitType.Relative); 

			// Example: for a height of 40, the inlet gets offset (0, 10) and the outlet (0, -10),
			// in the units of the bounding rectangle. The offsets are rebuilt on every draw, so
			// they follow resizing.
			width = (this.BoundingRectangle.Bottom - this.BoundingRectangle.Top)/4;

			Point2D inputOffset = new Point2D();
			inputOffset.X = new MeasurementUnit(0, MeasurementUnitType.Relative);
			inputOffset.Y = new MeasurementUnit(0, MeasurementUnitType.Relative);

			Point2D outputOffset = new Point2D();
			outputOffset.X = new MeasurementUnit(0, MeasurementUnitType.Relative);
			outputOffset.Y = new MeasurementUnit(0, MeasurementUnitType.Relative);

            inputOffset.Y = width;
            outputOffset.Y = -width;
            
            if (input1 != null)
			{
                // The inlet is unlocked, given its offset and rendered here; the outlet only gets
                // its offset before base.DrawPoints runs.
                input1.Locked = false;
                input1.Offset = new Point2DExtended(inputOffset);
				input1.Render(engine);
			}

            if(output1 != null)
            {
                output1.Offset = new Point2DExtended(outputOffset);
            }
			
			base.DrawPoints(engine);
		}

		#endregion

		#region Xml IO

		/// <summary>
		/// Writes the results to the xml stream
		/// </summary>
		/// <param name="node">The parent node</param>
		/// <param name="doc">The xml document being manipulated.</param>
		public void XmlProcessUnit(System.Xml.XmlNode node, XmlDocument doc)
		{
			//Create a node and add to the supplied node
			XmlElement xn = node.OwnerDocument.CreateElement("ParameterList");
			XmlElement qn;

			CycadXml QC = new CycadXml();

			// The reactor model goes out under both Model and Type.
			QC.AppendXmlNode(xn, "Model", this.reactorModel.ToString());
			QC.AppendXmlNode(xn, "EquipmentTag", this.equipmentTag);
			QC.AppendXmlNode(xn, "Type", this.reactorModel.ToString());

			// The Volume entry carries the volume, its unit and the liquid volume.
			QC.AppendXmlParameterUtilNode(xn, "Volume", this.Volume.Volume, this.Volume.Unit, this.Volume.VolumeLiquid);
			QC.AppendXmlParameterNode(xn, "Temperature", this.Temperature.Temperature, this.Temperature.Unit);
			QC.AppendXmlParameterNode(xn, "Pressure", this.Pressure.Pressure, this.Pressure.Unit);
			QC.AppendXmlParameterNode(xn, "Energy Balance", this.energyBalance.ToString(), "");

			// The energy-balance group is built as its own child element and appended to the
			// parameter list once it is filled.
			qn = xn.OwnerDocument.CreateElement("EnergyBalanceList");

			CycadXml eb = new CycadXml();
			eb.AppendXmlParameterNode(qn, "Energy Balance", this.energyBalance.ToString(), "");
			eb.AppendXmlParameterNode(qn, "Heat Duty", this.heatTransferDuty.EnergyRate, this.heatTransferDuty.Unit);

			// Fresh HeatTransfer and EnergyLoss instances serve only to call the writer methods,
			// which receive this reactor's objects as data. The local heatloss hides the field, so
			// this.heatloss is the one that refers to the reactor.
			HeatTransfer heattransfer = new HeatTransfer();
			
			heattransfer.XmlHeatTransfer(this.heatTransfer, qn);
			EnergyLoss heatloss = new EnergyLoss();
			heatloss.XmlHeatLoss(this.heatloss, qn);			
			xn.AppendChild(qn);

			// Reactions are appended after the energy-balance group.
			reactionExtList.XmlWriteReactions(xn);

			// The finished ParameterList is attached to the given node only at the end.
			node.AppendChild(xn);
		}
		#endregion


		#region IEquipment Properties Grid
		/// <summary>
		/// Sets up the processUnits information on the property grid for Equipment dialog.
		/// </summary>
		/// <param name="col">Destination column to write the cell information.</param>
		/// <param name="row">Index to current row being progressed.</param>
		/// <param name="shv">The spreadsheet where the data is to be placed.</param>
		/// <returns>the row (row) argument to the caller which is the updated stream row</returns>
		public int EquipmentList(int row, int col, SheetView shv)
		{
			// Fills one row from column col+1 to col+11. The column notes assume col is 1, so the
			// type goes in column 2 and the heat duty in column 12.
			int index_col = col;
			int index_row = row;

			index_col++; // 2

			// An empty type is filled from the processType field, not the ProcessType property.
			// The field holds the last value read or set, and this assignment persists.
			if(equipmentType == "")
			{ 
				equipmentType = this.processType;
			}

            shv.Cells[index_row, index_col].Text = equipmentType;

			index_col++; // 3
			
			shv.Cells[index_row, index_col].Text = this.Volume.Volume + ", " + this.Volume.Unit;

			index_col++; // 4

			shv.Cells[index_row, index_col].Text = this.Temperature.Temperature + ", " + this.Temperature.Unit;

			index_col++; // 5

			shv.Cells[index_row, index_col].Text = this.Pressure.Pressure + ", " + this.Pressure.Unit;

			index_col++; // 6

			// Columns 6 and 7 hold the inlet and design volume flows, each formatted to two
			// decimals with the stream volume units.
			shv.Cells[index_row, index_col].Text = this.VolumeToUnit();

			index_col++; // 7

			shv.Cells[index_row, index_col].Text = this.VolumeDesignToUnit();

			index_col++; // 8

			shv.Cells[index_row, index_col].Text = MaterialsOfConstruction.ToString();

			double massInFlow;
			double massOutFlow;

			// One number cell type with 4 decimals is shared by the three mass cells.
			NumberCellType t = new NumberCellType();
			t.DecimalPlaces = 4;

			index_col++; // 9
			massInFlow = this.MassToUnit();
			shv.Cells[index_row, index_col].Value = this.MassToUnit();
			shv.Cells[index_row, index_col].CellType = t;

			index_col++; // 10

			massOutFlow = this.MassFromUnit();
			shv.Cells[index_row, index_col].Value = massOutFlow;
			shv.Cells[index_row, index_col].CellType = t;

			index_col++; // 11
			// Column 11 is outflow minus inflow; for example, an inflow of 12.5 and an outflow of
			// 12.3 give -0.2.
			shv.Cells[index_row, index_col].Value = massOutFlow - massInFlow;
			shv.Cells[index_row, index_col].CellType = t;

			index_col++; // 12
			shv.Cells[index_row, index_col].Text = this.heatTransferDuty.EnergyRate + " " + this.heatTransferDuty.Unit;

			// Returns the row unchanged; moving on to the next row is the caller's job.
			return index_row;
		}

		/// <summary>
		/// Passes the input mass flow to the MassAndEnergyFlowsProcessUnit conversion method.
		/// </summary>
		/// <returns>Mass string</returns>
		private double MassToUnit()
		{
			// Creates a new helper on each call and returns the inlet mass flow it computes for
			// this unit.
			MassAndEnergyFlowsProcessUnit mef = new MassAndEnergyFlowsProcessUnit();
			return mef.MassToUnit(this);
		}

		/// <summary>
		/// Passes the output mass flow to the MassAndEnergyFlowsProcessUnit conversion method.
		/// </summary>
		/// <returns>Mass string</returns>
		private double MassFromUnit()
		{
			// Creates a new helper on each call and returns the outlet mass flow it computes for
			// this unit.
			MassAndEnergyFlowsProcessUnit mef = new MassAndEnergyFlowsProcessUnit();
			return mef.MassFromUnit(this);
		}

		/// <summary>
		/// Passes the input volume flow to the MassAndEnergyFlowsProcessUnit conversion method.
		/// </summary>
		/// <returns>Volume string</returns>
		private string VolumeToUnit()
		{
			MassAndEnergyFlowsProcessUnit mef = new MassAndEnergyFlowsProcessUnit();


			int precision = 2;
			// Builds the format "{0:f2}", so 3.14159 becomes "3.14", followed by ", " and the
			// units string.
			string precisionString = "{0:f"  + precision.ToString()+ "}";
			double volumeFlow = mef.VolumeToUnit(this);
			string flowString = mef.ProcessStreamVolumeUnits();



			return string.Format(precisionString, volumeFlow) + ", " + flowString;
		}

		/// <summary>
		/// Passes the input volume flow to the MassAndEnergyFlowsProcessUnit conversion method.
		/// </summary>
		/// <returns>Volume string</returns>
		private string VolumeDesignToUnit()
		{
			MassAndEnergyFlowsProcessUnit mef = new MassAndEnergyFlowsProcessUnit();


			int precision = 2;
			string precisionString = "{0:f"  + precision.ToString()+ "}";
			// Same formatting as VolumeToUnit, applied to the design volume flow.
			double volumeFlow = mef.VolumeDesignToUnit(this);
			string flowString = mef.ProcessStreamVolumeUnits();

			return string.Format(precisionString, volumeFlow) + ", " + flowString;
		}

		#endregion


		#region DesignInfo

		#region Design Criteria
		/// <summary>
		/// Sets up the processUnits information on the property grid for Design Criteria.
		/// </summary>
		/// <param name="row">Index to current row being progressed.</param>
		/// <param name="pdc">The spreadsheet where the data is to be placed.</param>
		/// <returns>the row (row) argument to the caller which is the updated stream row</returns>
		public int ProcessDesignCriteria(int row, SheetView pdc)
		{
			// Skips two rows below row, then writes labels in column 1, values in column 3 and
			// units in column 4. With row 1, "Equipment" lands on row 3 with items on rows 4 to 9,
			// "Operating Conditions" on 11, temperature and pressure on 12 and 13, and "Mass
			// Balance" on 15.
			int row_index = 0;
			row_index = row;

			row_index++; // 2
			row_index++; // 3

			pdc.Cells[row_index, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
			pdc.Cells[row_index, 1].Text = "Equipment";
			row_index ++; // 4

			pdc.Cells[row_index, 1].Text = "Type";
			// Same fill from processType as in EquipmentList, and it persists in the same way.
			if(equipmentType == "")
			{ 
				equipmentType = this.processType;
			}
			pdc.Cells[row_index, 3].Text = equipmentType;
            row_index++; // 5

			pdc.Cells[row_index, 1].Text = "Number of units";
			pdc.Cells[row_index, 3].Text = numberOf.ToString();
            row_index++; // 6

			pdc.Cells[row_index, 1].Text = "Heat Transfer Equipment";
			// Shows heatTransferEquipment as last synced by the HeatTransfer getter.
			pdc.Cells[row_index, 3].Text = heatTransferEquipment.ToString();
            row_index++; // 7

			pdc.Cells[row_index, 1].Text = "Volume";
			pdc.Cells[row_index, 3].Text = this.Volume.Volume;
			pdc.Cells[row_index, 4].Text = this.Volume.Unit;
            row_index++; // 8

			pdc.Cells[row_index, 1].Text = "Volume Utilisation";
            // Shows the percentage and unit of the volume utilisation.
            pdc.Cells[row_index, 3].Text = volumeUtilisation.Percentage;
            pdc.Cells[row_index, 4].Text = volumeUtilisation.Unit;
            row_index++; // 9

			pdc.Cells[row_index, 1].Text = "Materials Of Construction";
            pdc.Cells[row_index, 3].Text = materialsOfConstruction.ToString();
            row_index++; // 10

			row_index++; // 11
			
			pdc.Cells[row_index, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
			pdc.Cells[row_index, 1].Text = "Operating Conditions";
			row_index++; // 12
				
			pdc.Cells[row_index, 1].Text = "Temperature";
			pdc.Cells[row_index, 3].Text = Temperature.Temperature;
			pdc.Cells[row_index, 4].Text = Temperature.Unit;
			row_index++; // 13

			pdc.Cells[row_index, 1].Text = "Pressure";
			pdc.Cells[row_index, 3].Text = Pressure.Pressure;
			pdc.Cells[row_index, 4].Text = Pressure.Unit;
			row_index++; // 14

			row_index++; // 15
			pdc.Cells[row_index, 1].Font = new Font("Segoe UI", 8, FontStyle.Underline);
			pdc.Cells[row_index, 1].Text = "Mass Balance";

			// Right-aligns the value and unit columns from the starting row through the Mass
			// Balance row, both ends included.
			for (int i = row; i <= row_index; i++)
			{
				pdc.Cells[i, 3].HorizontalAlignment = CellHorizontalAlignment.Right;
				pdc.Cells[i, 4].HorizontalAlignment = CellHorizontalAlignment.Right;
			}

			// Reactions are written starting from the Mass Balance row; the returned row is
			// advanced by one and handed back, so the caller continues below the reactions.
			row_index = reactionExtList.WriteReactionsPDC(row_index, pdc, reactionExtList.ReactionList);
			row_index++;

			return row_index;
		}
		#endregion

		#endregion

		/// <summary>
		/// Turns off direct text editing on the symbol; Text is changed through its property
		/// instead.
		/// </summary>
		public override bool CanEditText()
		{
			return false;
		}
	}
}
