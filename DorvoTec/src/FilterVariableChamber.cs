/*
 * Defines a diagram element for a filter process unit. It holds filtration parameters (cake
 * moisture, wash ratio, hydraulic pressure, clarification time, resistances, cake thickness,
 * viscosity, filter area), vessel conditions, equipment labels and a reaction list. It writes
 * these to a versioned archive and reads them back with version gates. DrawShape paints the
 * outline and repositions connection points on each paint. A movable tag control point is kept as
 * an offset from the bounding box centre, and OnAddToDiagram, OnSizePositionChanged and
 * MoveElementPointCallback all read or update that shared offset. XmlProcessUnit, EquipmentList
 * and ProcessDesignCriteria export the unit to XML and spreadsheet sheets, taking flows and
 * volumes from MassAndEnergyFlowsProcessUnit.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Xml;
using FarPoint.Win.Spread;
using System.Reflection.Emit;
using System.Diagnostics;

using System.Runtime.InteropServices;
using System.Security.Permissions;


using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.Serialization;
using IxdaLio.CycadDOM.Library;
namespace DorvoTec
{
	#region class FilterVariableChamber
	/// <summary>
	/// Represents a FilterVariableChamber symbol.
	/// </summary>
	[Serializable]
	[CustomElementTypeAttribute("FilterVariableChamber", "Sam Doe", "Old Library")]
	[Description("FilterVariableChamber")]
	[CycadElement("Process Unit")]
	[TypeConverter(typeof(CycadElementTypeConverter))]
    public class FilterVariableChamber : Custom2DElement, IProcessUnit, IDesignPointContainer
    {
		private bool active = true;
		/// <summary>
		/// Reactions of this unit; written to the archive, to the XML parameter list and to the
		/// process design criteria sheet.
		/// </summary>
		ReactionExtList reactionExtList = new ReactionExtList();
		/// <summary>
		/// Fixed text returned by the Reactions property; it is never serialized or changed.
		/// </summary>
		string reactions = "Reactions";
		/// <summary>
		/// Moisture fraction of the cake; the public constructor sets its Percentage to "0.5".
		/// </summary>
		ValueAndPercentage cakeMoisture = new ValueAndPercentage();
		double washWaterRatio = 0.0;
		PressureAndUnit hydraulicPressure = new PressureAndUnit();
		TimeAndUnit clarificationTime = new TimeAndUnit();
		double cakeResistance= 0.0;
		double clothResistance = 0.0;
		double cakeThickness= 0.0;
		
		/// <summary>
		/// Filtrate viscosity, reported in Pa s by XmlProcessUnit; the initializer also supplies
		/// the value for elements restored through the archive constructor.
		/// </summary>
		double viscosity=0.001;
		AreaAndUnit filterArea = new AreaAndUnit();        
		/// <summary>
		/// Stays -1 until assigned through ProcessUnitID, whose setter raises no change events.
		/// </summary>
		int processUnitID = -1;
		string equipmentTag = "";
		string equipmentDescription = "";
		string equipmentType = "";
		ArrayList componentsList = new ArrayList();


		/// <summary>
		/// Vessel material, stored in the archive as its int value, so renumbering the enum changes
		/// what older files load as.
		/// </summary>
		eVesselMaterialsOfConstruction materialsOfConstruction = eVesselMaterialsOfConstruction.MildSteel;
		TemperatureAndUnit temperature = new TemperatureAndUnit();
		PressureAndUnit pressure = new PressureAndUnit();
		eEnergyBalance energyBalance = eEnergyBalance.Isothermal;

		// These attributes belong to the pTag equipment identification label.
		ControlPoint pTagControlPoint;
		/// <summary>
		/// Offset from the bounding rectangle centre to the tag; OnAddToDiagram treats a value
		/// equal to new Point2D() as not placed yet and gives it a default.
		/// </summary>
		Point2D pTagControlPointOffset;
		/// <summary>
		/// Current tag position in world terms, always rebuilt as centre plus
		/// pTagControlPointOffset when the element is added, moved or resized.
		/// </summary>
		Point2D pTagControlPointLocation = new Point2D(0.5, 0.5, MeasurementUnitType.Normalized);
		/// <summary>
		/// Stream number shown as StreamOut1 and exported as "Solids Stream".
		/// </summary>
		int streamOut = 0;
		/// <summary>
		/// Number of pieces of equipment the symbol stands for; starts at 1.
		/// </summary>
		int numberOf = 1;

		// Add the connection points.
		ConnectionPoint input1 = new ConnectionPoint(ConnectionPointType.In, ElementPointPositionType.North, "Feed");
		/// <summary>
		/// The five connection points are added to ConnectionPoints only once, in OnAddToDiagram;
		/// DrawShape later changes their offsets and position types.
		/// </summary>
		ConnectionPoint input2 = new ConnectionPoint(ConnectionPointType.In, ElementPointPositionType.West, "Wash Water");
		ConnectionPoint output1 = new ConnectionPoint(ConnectionPointType.Out, ElementPointPositionType.South, "Filtrate") ;
		ConnectionPoint output2 = new ConnectionPoint(ConnectionPointType.Out, ElementPointPositionType.SouthWest, "Cake");
		/// <summary>
		/// DrawShape sets no offset for this point, so it keeps its South position.
		/// </summary>
		ConnectionPoint output3 = new ConnectionPoint(ConnectionPointType.Out, ElementPointPositionType.South, "Wash");
		/// <summary>
		/// The same design point object goes into designPoints in the constructor and into
		/// ConnectionPoints in OnAddToDiagram.
		/// </summary>
		DesignPoint designpt = new DesignPoint(ConnectionPointType.In, ElementPointPositionType.Center, "Design Point");
		/// <summary>
		/// Filled by the ProcessType getter, which overwrites it on every read; XmlProcessUnit and
		/// EquipmentList read this field directly.
		/// </summary>
		string processType = "";
		
		ConnectionPointCollection designPoints;  //Local version of design points

		/// <summary>
		/// Calculation mode, exported to XML as its enum name; the setter raises no change events.
		/// </summary>
		eDesignMode designMode = eDesignMode.Design;


		#region Constructors and Serialization.

		/// <summary>
		/// Class Constructor.
		/// </summary>
		public FilterVariableChamber()
		{
			// Set the default style.
			Style.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.75, MeasurementUnitType.Millimeter));

			// Add the design point.
            designPoints = new ConnectionPointCollection(this);
            // Adds the design point only when the new collection holds none, so it is never added
            // twice.
            if (DesignPoints.Count == 0)
            {
				designPoints.Add(designpt);
			}

			cakeMoisture.Percentage = "0.5";
			washWaterRatio = 0.0;
			// Pressure is stored as text with a separate unit: "2e5" with "Pa" stands for 200000
			// Pa.
			hydraulicPressure.Pressure = "2e5";
			hydraulicPressure.Unit = "Pa";
			// Clarification time default is 0.5 hr, again as text plus unit.
			clarificationTime.Time = "0.5";
			clarificationTime.Unit = "hr";
			cakeResistance=0.0;
			viscosity=.001;
			// Filter area default is 2 m2.
			filterArea.Area = "2";
			filterArea.Unit = "m2";
		}

		/// <summary>
		/// Class Constructor.
		/// </summary>
		/// <param name="archive"></param>
		[Description("Constructor.")]
        protected FilterVariableChamber(StructuredDeserializationArchive archive)
			: base(archive)
		{
		}

		/// <summary>
		/// Serializes the object info part for the element.
		/// </summary>
		/// <param name="archive"></param>
		[Description("Serializes the object info part for the element.")]
		protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
		{
            // The base part is written first. DeserializeObjectInfo reads it back first, so both
            // methods must keep the same order.
            base.SerializeObjectInfo(archive);
			// The current format is 2.0.0.6. New fields go at the end and the version is raised,
			// so DeserializeObjectInfo can gate each one by the version it appeared in.
			archive.WriteVersion(2, 0, 0, 6);
			archive.Write(processUnitID);
			archive.WriteObject(cakeMoisture);
			archive.Write(streamOut);
			archive.Write(washWaterRatio);
			// Only the tag location is written; its offset is rebuilt when the archive is read.
			DomSerializationHelper.WritePoint2D(archive, pTagControlPointLocation);
			archive.WriteObject(hydraulicPressure);
			archive.WriteObject(clarificationTime);
			archive.Write(cakeResistance);
			archive.Write(clothResistance);
			archive.Write(cakeThickness);
			archive.Write(viscosity);
			archive.WriteObject(filterArea);
			archive.Write(numberOf);
			archive.Write(equipmentType);
			archive.Write(active);
			// The reaction list is written as one object, and DeserializeObjectInfo reads it back
			// with ReadObject.
			archive.WriteObject(reactionExtList);
			archive.Write(equipmentTag);
			archive.Write(equipmentDescription);
			// The enum is written as its int value and cast back on read.
			archive.Write((int)materialsOfConstruction);
		}

		/// <summary>
		/// Deserializes the object info part for the element.
		/// </summary>
		/// <param name="archive"></param>
		[Description("Deserializes the object info part for the element.")]
		protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
		{
            // The base part comes first in the archive, exactly as SerializeObjectInfo writes it.
            base.DeserializeObjectInfo(archive);
			int version = archive.ReadVersion(2, 0, 0, 6);
			processUnitID = archive.ReadInt32();
			// The as cast gives null when the object read is of another type, and that null is
			// stored in the field.
			cakeMoisture = archive.ReadObject() as ValueAndPercentage;
			streamOut = archive.ReadInt32();
			washWaterRatio = archive.ReadDouble();
			pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
			// The tag's offset is not written: it is taken back from the place read, from the
			// centre OnSizePositionChanged places the tag from.
			pTagControlPointOffset = new Point2D(pTagControlPointLocation - BoundingRectangle.Center);
			if (version > DottedVersion.BuildVersion(1,0,0,0))
			{
				hydraulicPressure = archive.ReadObject() as PressureAndUnit;
				clarificationTime = archive.ReadObject() as TimeAndUnit;
				cakeResistance = archive.ReadDouble();
				clothResistance = archive.ReadDouble();
				cakeThickness = archive.ReadDouble();
				viscosity = archive.ReadDouble();
				filterArea = archive.ReadObject() as AreaAndUnit;
			}
			// Archives older than this keep numberOf at 1.
			if (version > DottedVersion.BuildVersion(1,0,0,1))
			{
				numberOf = archive.ReadInt32();
			}
			if (version > DottedVersion.BuildVersion(1,0,0,2))
			{
				equipmentType = archive.ReadString();
			}
			if (version > DottedVersion.BuildVersion(1, 0, 0, 3))
			{
				active = archive.ReadBoolean();
			}
			if (version > DottedVersion.BuildVersion(1, 0, 0, 4))
			{
				reactionExtList = archive.ReadObject() as ReactionExtList;
			}
			if (version > DottedVersion.BuildVersion(2, 0, 0, 4))
			{
				equipmentTag = archive.ReadString();
				equipmentDescription = archive.ReadString();
			}
			if (version > DottedVersion.BuildVersion(2, 0, 0, 5))
			{
				materialsOfConstruction = (eVesselMaterialsOfConstruction)archive.ReadInt32();
			}
		}

		/// <summary>
		/// This method initialize the new object by cloning the property values of the source object.  
		/// </summary>
		/// <param name="shallowCopy">Source Object</param>
		/// <param name="resetNontransferableData">Boolean type value</param>
		protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		{
			// The base state is copied first. The type check makes the rest run only when the
			// target is a FilterVariableChamber.
			base.CloneInternals(shallowCopy, resetNontransferableData);
            // Temperature, Pressure and Style are copied with Clone, so the copy does not share
            // those objects. Assigning through properties such as Temperature raises their change
            // events on the copy.
            if (!(shallowCopy is FilterVariableChamber))
				return;

			(shallowCopy as FilterVariableChamber).Temperature = (TemperatureAndUnit)Temperature.Clone();
			(shallowCopy as FilterVariableChamber).Pressure = (PressureAndUnit)Pressure.Clone();
			(shallowCopy as FilterVariableChamber).EnergyBalance = energyBalance;
			(shallowCopy as FilterVariableChamber).designMode = designMode;
			(shallowCopy as FilterVariableChamber).equipmentTag = equipmentTag;
			(shallowCopy as FilterVariableChamber).equipmentDescription = equipmentDescription;
			(shallowCopy as FilterVariableChamber).ProcessType = processType;

			(shallowCopy as FilterVariableChamber).Style = (Style)Style.Clone();
			(shallowCopy as FilterVariableChamber).Size = Size;

			(shallowCopy as FilterVariableChamber).EquipmentType = equipmentType;
			(shallowCopy as FilterVariableChamber).MaterialsOfConstruction = materialsOfConstruction;

			(shallowCopy as FilterVariableChamber).pTagControlPointLocation = pTagControlPointLocation;
			(shallowCopy as FilterVariableChamber).pTagControlPointOffset = pTagControlPointOffset;
		}
		#endregion // Constructors and Serialization.

		#region Element Override Methods and Properties.

		/// <summary>
		/// The display name of the object that appears in the Element/Shape Explorer.
		/// </summary>
		/// <remarks>Override this property to censure that your element/shape is displayed with a meaningful name in the Element/Shape Explorer.</remarks>
		[Browsable(false)]
		public override string FriendlyTypeName
		{
            get
			{
                // Fixed name shown in the element explorer, whatever subclass or state the element
                // has.
                return "FilterVariableChamber";
			}
		}

        [System.ComponentModel.Browsable(false)]
        public override string Description
        {
            get
            {
                // Fixed description text, hidden from the property grid.
                return "FilterVariableChamber";
            }
        }



		/// <summary>
		/// Indicates whether the element is visible or not.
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
                // Events fire only on a real change. Invalidate runs between the Changing and
                // Changed events, so a repaint is already queued when listeners hear of the new
                // value.
                if (base.Visible != value)
				{
					RaisePropertyChangingEvent("Visible", false);
					base.Visible = value;
					this.Invalidate();
					RaisePropertyChangedEvent("Visible", false);
				}
			}
		}

		/// <summary>
		/// Sets the style of this drawing element.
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
				// Reads the getter, which returns base.Style, so this is the same comparison as
				// against the base value.
				if (Style != value)
				{
					RaisePropertyChangingEvent("Style", true);
					base.Style = value;
					this.Invalidate();
					RaisePropertyChangedEvent("Style", true);
				}
			}
		}

		/// <summary>
		/// Sets the layers for this drawing element.
		/// </summary>
		[Category("Appearance")]
		[Description("Set the layer to which this drawing element belongs.")]
		[CycadElement]
		public new ElementLayerCollection Layers
		{
			get
			{
				// The layer collection is only exposed, never replaced; callers change it in
				// place.
				return base.Layers;
			}
		}

		/// <summary>
		/// The size of this element.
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
                // The same pattern as Visible: change, repaint, then notify. OnSizePositionChanged
                // separately moves the tag when the size changes.
                if (base.Size != value)
				{
					RaisePropertyChangingEvent("Size", false);
					base.Size = value;
					this.Invalidate();
					RaisePropertyChangedEvent("Size", false);
				}
			}
		}

		/// <summary>
		/// Sets the opacity for this drawing element.
		/// </summary>
		/// <remarks>The <see cref="Opacity"/> property determines the level of transparency for this drawing element.  Changes in this property cause a "repaint".</remarks>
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
                // Exact float comparison, so any difference, however small, raises the events and
                // repaints.
                if (base.Opacity != value)
				{
					RaisePropertyChangingEvent("Opacity", false);
					base.Opacity = value;
					this.Invalidate();
					RaisePropertyChangedEvent("Opacity", false);
				}
			}
		}
			/// <summary>
		/// Sets the pin point position for this drawing element.
		/// </summary>
		/// <remarks>The <see cref="PinPoint"/> property determines the reference point for size, move, and rotation operations performed on the drawing element.  Changes in this property cause a "repaint".</remarks>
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
					// The events carry the name "Pinpoint", not "PinPoint", so listeners must
					// match that spelling.
					RaisePropertyChangingEvent("Pinpoint", false);
					base.PinPoint = value;
					this.Invalidate();
					RaisePropertyChangedEvent("Pinpoint", false);
				}
			}
		}

		#endregion // Element Override Methods and Properties.


		#region Process Element Properties.




		[Category("Process Unit")]
		[Browsable(false)]
		public ArrayList ComponentsList
		{
			// Returns the list object itself, so callers can change it in place.
			get { return componentsList; }
			// Replaces the list without raising change events.
			set { componentsList = value; }
		}


		[Description("Set whether the unit is to be calculated.")]
		[CycadElement]
		[Category("Calculation")]
		public bool Active
		{
			get { return active; }
			set
			{
                // Raises the events only when the flag really changes.
                if (active != value)
				{
					RaisePropertyChangingEvent("Active");
					active = value;
					RaisePropertyChangedEvent("Active");
				}
			}
		}

		[Editor(typeof(UIReactionEventEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string Reactions
		{
			// Always returns "Reactions"; editing goes through the UIReactionEventEditor named in
			// the attribute.
			get { return reactions; }
		}
		
		[Browsable(false)] 
		public ReactionExtList ReactionList
		{
			get
			{
                // Both branches return the field's value, so a null list is returned as null.
                if (reactionExtList != null)
                {
					return reactionExtList;
                }
                else
                {return null; }
			}
			set
			{
                // Compares references, so assigning the same list object again raises no events.
                if (reactionExtList != value)
				{
					RaisePropertyChangingEvent("ReactionList", true);
					reactionExtList = value;
					RaisePropertyChangedEvent("ReactionList", true);
				}
			}
		}

		// Process unit parameter values.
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
			set
			{
                // Set without change events, so the property grid is not told about the new value.
                if (processUnitID != value)
				{
					processUnitID = value;
				}
			}
		}

		/// <summary>
		/// The DesignPoint of this element.
		/// </summary>
		public DesignPoint DesignPoint
		{
			get 
			{ 
				return designpt;
			}
			set 
			{
                // Replaces only the field. The designPoints and ConnectionPoints collections keep
                // the point object they were given earlier.
                designpt = value;
			}
		}

		[Category("Process Unit")]
		[Description("Gets or sets the Process Type.")]
		[CycadElement]
		public string ProcessType
		{
			// The getter overwrites the stored value on every read with the second dot-separated
			// part of ToString(), so a value set through the setter is not what is returned. With
			// a ToString() of "DorvoTec.FilterVariableChamber" it returns
			// "FilterVariableChamber"; a string without a dot throws IndexOutOfRangeException.
			get
			{
				string s = this.ToString();
				string[] thisArray = { "", "" };
				thisArray = s.Split('.');
				processType = thisArray[1];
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
		/// Sets the values for the Connection Points.
		/// </summary>
		[CycadElement]
		[Description("Sets the values for the Connection Points.")]
		[Category("Process Unit")]
		[InvalidateOnChanged(true)]
		public new ConnectionPointCollection ConnectionPoints
		{
			get
			{
				// Empty until OnAddToDiagram fills it with the five connection points and the
				// design point.
				return base.ConnectionPoints;
			}
		}

		/// <summary>
		/// The equipment number or tag.
		/// </summary>
		[Category("Process Unit")]
		[Description("The equipment number or tag.")]
		[CycadElement]
		[EditorAttribute("IxdaLio.CycadDOM.Design.MultilineTextEditor, IxdaLio.CycadDOM", "System.Drawing.Design.UITypeEditor, System.Drawing")]
		public string EquipmentTag
		{
			get
			{
				return equipmentTag;
			}
			set
			{
                if (equipmentTag != value)
				{
					// Invalidate causes a repaint, and DrawText then draws the new tag text;
					// unlike the parameter setters, no property-change events are raised.
					equipmentTag = value;
					this.Invalidate();
				}
			}
		}


		/// <summary>
		/// The equipment description.
		/// </summary>
		[Category("Process Unit")]
		[Description("A description of the equipment.")]
		[CycadElement]
		[EditorAttribute("IxdaLio.CycadDOM.Design.MultilineTextEditor, IxdaLio.CycadDOM", "System.Drawing.Design.UITypeEditor, System.Drawing")]
		public string EquipmentDescription
		{
			get
			{
				return equipmentDescription;
			}
			set
			{
                if (equipmentDescription != value)
				{
					// Only a repaint follows; the description is not drawn by DrawText but is
					// saved and copied with the element.
					equipmentDescription = value;
					this.Invalidate();
				}
			}
		}


		[Category("Process Unit")]
		[Description("The type, model or additional name of the equipment.")]
		[CycadElement]
		[EditorAttribute("IxdaLio.CycadDOM.Design.MultilineTextEditor, IxdaLio.CycadDOM", "System.Drawing.Design.UITypeEditor, System.Drawing")]
		public string EquipmentType
		{
			get { return equipmentType; }
			set
			{
                if (equipmentType != value)
				{
					// EquipmentList also writes this field, filling it from processType when it is
					// empty.
					equipmentType = value;
					this.Invalidate();
				}
			}
		}

		#endregion // Process Element Properties.


		#region Custom Properties

		/// <summary>
		/// The fraction of the cake that cnsists of moisture.
		/// </summary>
		[Description("The fraction of the cake that cnsists of moisture.")]
		[CycadElement]
		[Category("Parameters")]
		public ValueAndPercentage CakeMoisture
		{
			get { return cakeMoisture; }
			set
			{
				if (cakeMoisture != value)
				{
					// The events are raised under the name "Solids", not "CakeMoisture".
					RaisePropertyChangingEvent("Solids");
					cakeMoisture = value;
					RaisePropertyChangedEvent("Solids");
				}
			}
		}

		/// <summary>
		/// The ratio of wash water to feed solids for a constant rate wash
		/// </summary>
		[Description("The ratio of wash water to the feed solids.")]
		[CycadElement]
		[Category("Parameters")]
		public double WashWaterRatio
		{
			get { return washWaterRatio; }
			set
			{
				
				if (washWaterRatio != value)
				{
					// The events are raised under the name "Wash".
					RaisePropertyChangingEvent("Wash");
					washWaterRatio = value;
					RaisePropertyChangedEvent("Wash");
				}
			}
		}

		/// <summary>
		/// The Filtration Area in square metres.
		/// </summary>
		[Description("The area of the filter medium in square metres.")]
		[CycadElement]
		[Category("Parameters")]
		public AreaAndUnit FilterArea
		{
			get { return filterArea; }
			set
			{
				// The events fire only when a different object is assigned. Changing Area or Unit
				// on the returned object raises nothing.
				if (filterArea != value)
				{
					RaisePropertyChangingEvent("FilterArea");
					filterArea = value;
					RaisePropertyChangedEvent("FilterArea");
				}
			}
		}

		/// <summary>
		/// The Filtrate Clarification Time in hours
		/// </summary>
		[Description("The recycle time in hours of the filtrate before it emerges clear.")]
		[CycadElement]
		[Category("Parameters")]
		public TimeAndUnit ClarificationTime
		{
			get { return clarificationTime; }
			set
			{
				if (clarificationTime != value)
				{
					RaisePropertyChangingEvent("ClarificationTime");
					clarificationTime = value;
					RaisePropertyChangedEvent("ClarificationTime");
				}
			}
		}

		/// <summary>
		/// The Viscosity of the Filtrate in Pa s (Newtons per squar metre per second)
		/// </summary>
		[Description("The viscosity of the filtrate in Pa s")]
		[CycadElement]
		[Category("Parameters")]
		public double Viscosity
		{
			get { return viscosity; }
			set
			{
                // Exact double comparison; the value is exported to XML in Pa s.
                if (viscosity != value)
				{
					RaisePropertyChangingEvent("Viscosity");
					viscosity = value;
					RaisePropertyChangedEvent("Viscosity");
				}
			}
		}


		/// <summary>
		/// The Cake Resistance in m/kg
		/// </summary>
		[Description("The cake resistance to the flow of filtrate through the cake solids in m/kg")]
		[CycadElement]
		[Category("Parameters")]
		public double CakeResistance
		{
			get { return cakeResistance; }
			set
			{
				// The events fire only on a value change; the field starts at 0.0 and is saved
				// with each archive newer than 1.0.0.0.
				if (cakeResistance != value)
				{
					RaisePropertyChangingEvent("CakeResistance");
					cakeResistance = value;
					RaisePropertyChangedEvent("CakeResistance");
				}
			}
		}

		/// <summary>
		/// The Cloth Resistance in 1/m
		/// </summary>
		[Description("The resistance of the cloth to the flow of filtrate through the filter cloth or filter medium in 1/metres")]
		[CycadElement]
		[Category("Parameters")]
		public double ClothResistance
		{
			get { return clothResistance; }
			set
			{
				if (clothResistance != value)
				{
					RaisePropertyChangingEvent("ClothResistance");
					clothResistance = value;
					RaisePropertyChangedEvent("ClothResistance");
				}
			}
		}


		

		/// <summary>
		/// The Cake Thickness in m (Metres)
		/// </summary>
		[Description("The average thickness of the cake in metres")]
		[CycadElement]
		[Category("Parameters")]
		public double CakeThickness
		{
			get { return cakeThickness; }
			set
			{
				if (cakeThickness != value)
				{
					RaisePropertyChangingEvent("CakeThickness");
					cakeThickness = value;
					RaisePropertyChangedEvent("CakeThickness");
				}
			}
		}

		/// <summary>
		/// The operating pressecure in Pa (Pascals)
		/// </summary>
		[Description("The operating pressure of the filter in Pa")]
		[CycadElement]
		[Category("Parameters")]
		public PressureAndUnit HydraulicPressure
		{
			get { return hydraulicPressure; }
			set
			{
				// The object's Pressure and Unit strings are exported to XML as they stand.
				if (hydraulicPressure != value)
				{
					RaisePropertyChangingEvent("HydraulicPressure");
					hydraulicPressure = value;
					RaisePropertyChangedEvent("HydraulicPressure");
				}
			}
		}

		/// <summary>
		/// The Stream Out field.
		/// </summary>
		[Description("The Output stream number!")]
		[CycadElement]
		[ReadOnly(true)]
		public int StreamOut1
		{
			get { return streamOut; }
			set
			{
                // Read-only in the grid and set without events; the field behind it is streamOut.
                if (streamOut != value)
				{
					streamOut = value;
				}
			}
		}
		#endregion // Custom Properties

		#region Element Control Points, Move and SnapTo

		/// <summary>
		/// The Location of the Comment control point.
		/// </summary>
		[ReadOnly(true)]
		[Category("Process Unit")]
		[Description("Position of the TagControlPoint")]
		public Point2D EquipmentTagControlPoint
		{
			get
			{
				return pTagControlPointLocation;
			}
			set
			{
				Point2D pt = value;
				// Only the location changes here. OnSizePositionChanged rebuilds the location from
				// pTagControlPointOffset, so a caller that wants the new position to last through
				// a move or resize must also update the offset, as MoveElementPointCallback does.
				if (pTagControlPointLocation != pt)
				{
					RaisePropertyChangingEvent("pTagControlPoint");
					RaiseSizePositionChangingEvent();
					pTagControlPointLocation = pt;
					RaiseSizePositionChangedEvent();
					RaisePropertyChangedEvent("pTagControlPoint");
				}
			}
		}

        protected override ControlPointCollection BuildControlPoints()
        {
            ControlPointCollection pts = base.BuildControlPoints();
            // The tag control point is created once and reused on every rebuild, so the reference
            // checks in the callbacks keep matching it.
            if (pTagControlPoint == null)
            {
                // It is created with an empty position; its real location comes from
                // GetElementPointLocationCallback.
                pTagControlPoint = new ControlPoint(ElementPointPositionType.Rotation, Point2DExtended.Empty);
                pTagControlPoint.FillColor = Color.Yellow;
            }
            pts.Add(pTagControlPoint);

            return pts;
        }

        /// <summary>
        /// Determines whether an element point has custom attach behavior.
        /// </summary>
        /// <param name="elementPoint"></param>
        /// <returns></returns>
        public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
        {
            // Only the tag point gets custom placement; all other points go to the base behaviour.
            if (elementPoint == pTagControlPoint)
            {
                return true;
            }
            return base.GetElementPointCallbackSupported(elementPoint);
        }

        /// <summary>
        /// Gets the location for the element point during a snap to operation.
        /// </summary>
        /// <param name="elementPoint"></param>
        /// <returns></returns>
        public override Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
        {
            if (elementPoint == pTagControlPoint)
            {
                // The tag point is reported at the stored tag location rather than a position
                // derived from the shape.
                return pTagControlPointLocation;
            }
            return base.GetElementPointLocationCallback(elementPoint);
        }

        /// <summary>
        /// Gets the value indicating if an element point can move and which direction it can move as offsets.
        /// </summary>
        /// <param name="elementPoint"></param>
        /// <param name="offset"></param>
        /// <param name="allowAdjustingOffset"></param>
        /// <returns></returns>
        public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset)
        {
            // Return true to indicate any snap offset is allow for this elementPoint.
            return true;
        }

        /// <summary>
        /// Adjusts the element point location based on a given offset.
        /// </summary>
        /// <param name="elementPoint"></param>
        /// <param name="offset"></param>
        public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
        {
            // Points other than the tag are not moved by this override.
            if (elementPoint == pTagControlPoint)
            {

                Point2D origin = EquipmentTagControlPoint;
                origin.Offset(offset);
                // The offset is set before the location so that later moves or resizes keep the
                // drag. Example: centre (10,5), tag at (10,8), drag by (2,-1) gives origin (12,7)
                // and offset (2,2).
                pTagControlPointOffset.X = origin.X - BoundingRectangle.Center.X;
                pTagControlPointOffset.Y = origin.Y - BoundingRectangle.Center.Y;
                // Goes through the property so the size/position and property events fire.
                EquipmentTagControlPoint = origin;
            }
        }

        /// <summary>
        /// Handles the OnAddToDiagram event. Subscribe to AddToDiagram to receive notifications for addition to a diagram/drawing.
        /// </summary>
        /// <param name="document"></param>
        protected override void OnAddToDiagram(Document document)
        {
            base.OnAddToDiagram(document);

            // Connection points are added only when none exist yet, so adding the element to a
            // diagram again does not duplicate them.
            if (ConnectionPoints.Count == 0)
            {
                // Add connection points.
                ConnectionPoints.Add(input1);
                ConnectionPoints.Add(input2);
                ConnectionPoints.Add(output1);
                ConnectionPoints.Add(output2);
                ConnectionPoints.Add(output3);
                // Add design point.
				ConnectionPoints.Add(designpt);
			}

			Point2D pt = BoundingRectangle.Center;
			// While no offset is stored, the tag is placed three quarters of the box height below
			// the center. For a box 2 high, that is 1.5.
			if (pTagControlPointOffset == new Point2D())
				pTagControlPointOffset.Y += BoundingRectangle.Height / 2.0 * 1.5;
			// The tag is placed at centre plus offset. Example: centre (4,1) with offset (0,1.5)
			// gives (4,2.5).
			pt.Offset(pTagControlPointOffset);
			pTagControlPointLocation = pt;
		}
        

		protected override void OnSizePositionChanged(EventArgs e)
		{
			// The base handling runs before the default size is applied and the tag is placed.
			base.OnSizePositionChanged(e);
			// Sizes still in pixels (not sized yet) are reset to the default size.
            if (Size.GetUnitType() == MeasurementUnitType.Pixel)
            {
                base.Size = new Size2D(new MeasurementUnit(4.5, MeasurementUnitType.Inch), new MeasurementUnit(2.2, MeasurementUnitType.Inch));
            }
			// The tag follows the element by adding the stored offset to the current centre.
			// Example: centre (3,2) and offset (0,1.5) give a tag at (3,3.5).
			Point2D pt = new Point2D(BoundingRectangle.Center.X, BoundingRectangle.Center.Y);
			pt.X = pt.X + pTagControlPointOffset.X;
			pt.Y = pt.Y + pTagControlPointOffset.Y;
			pTagControlPointLocation = pt;
		}
		#endregion // Element Control Points.


		#region Element Parameters or Properties                    

 
		[CycadElement]
		[Category("Process Unit")]
		[Description("The number of pieces of equipment that is represented by this symbol.")]
		public int NumberOf
		{
			get
			{
				return numberOf;
			}
			set
			{
				// Unlike most setters here, the events are raised even when the value is
				// unchanged.
				RaisePropertyChangingEvent("NumberOf", false);
				numberOf = value;
				RaisePropertyChangedEvent("NumberOf", false);
			}
		}

		/// <summary>
		/// The Design Point
		/// </summary>
		[Category("Process Unit")]
		public ConnectionPointCollection DesignPoints
        {
			get { return designPoints; }
            set
            {
                // Compares references; replacing the collection does not touch ConnectionPoints,
                // which holds its own reference to designpt.
                if (designPoints != value)
                {
					designPoints = value;
				}
			}
		}

		[Category("Process Unit")]
		[Description("Sets the calculation mode.")]
		public eDesignMode DesignMode
		{
			get
			{
				return designMode;
			}
			set
			{	if (designMode != value)
				{
					// Set without change events.
					designMode = value;
				}
			}
		}

		[CycadElement]
		[Category("Vessel")]
		[Description("FilterVariableChamber vessel materials of construction")]
		[Hookable(true)]
		[Recordable(true)]
		[InvalidateOnChanged(true)]
		public eVesselMaterialsOfConstruction MaterialsOfConstruction
		{
			get { return materialsOfConstruction; }
			set
			{
				if (materialsOfConstruction != value)
				{
					// The events fire only on a change, and the new value is used by EquipmentList
					// and saved with the archive.
					RaisePropertyChangingEvent("MaterialsOfConstruction", true);
					materialsOfConstruction = value;
					RaisePropertyChangedEvent("MaterialsOfConstruction", true);
				}
			}
		}

		[CycadElement]
		[Category("Vessel")]
		[Description("FilterVariableChamber Temperature")]
		[Hookable(true)]
		[Recordable(true)]
		[InvalidateOnChanged(true)]
		public TemperatureAndUnit Temperature
		{
			get { return temperature; }
			set
			{
				if (temperature != value)
				{
					// Temperature and Unit are exported to XML and to the equipment list as
					// "value, unit".
					RaisePropertyChangingEvent("Temperature", true);
					temperature = value;
					RaisePropertyChangedEvent("Temperature", true);
				}
			}
		}

		[Category("Vessel")]
		[Description("FilterVariableChamber Pressure")]
		[Hookable(true)]
		[Recordable(true)]
		[InvalidateOnChanged(true)]
		[CycadElement]
		public PressureAndUnit Pressure
		{
			get { return pressure; }
			set
			{
				if (pressure != value)
				{
					// Also exported to XML and to the equipment list as "value, unit".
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
					// The events fire only on a change; the value is exported to XML as its enum
					// name.
					RaisePropertyChangingEvent("EnergyBalance");
					energyBalance = value;
					RaisePropertyChangedEvent("EnergyBalance");
				}
			}
		}


		#endregion // Element Parameters / Properties


		#region Drawing

		/// <summary>
		/// This method defines the graphic appearance of the element.
		/// </summary>
		/// <param name="engine"></param>
		protected override void DrawShape(IRenderEngine engine)
		{
			#region define geometry and parameters

			// The Bottom minus Top difference sets the height.
			MeasurementUnit height = new MeasurementUnit(0d,MeasurementUnitType.Meter );
			height = BoundingRectangle.Bottom - BoundingRectangle.Top;
            
			MeasurementUnit width = new MeasurementUnit(0d, MeasurementUnitType.Meter );

			// Equals Right minus Left, the box width.
			width = -(BoundingRectangle.Left - BoundingRectangle.Right);

			// A, B, C and D are the top-left, top-right, bottom-right and bottom-left corners of
			// the bounding rectangle.
			Point2D A = new Point2D();
			A.Y = BoundingRectangle.Top;
			A.X = BoundingRectangle.Left;

			Point2D B = new Point2D();
			B.Y = BoundingRectangle.Top;
			B.X = BoundingRectangle.Right;

			Point2D C = new Point2D();
			C.Y = BoundingRectangle.Bottom;
			C.X = BoundingRectangle.Right;

			Point2D D = new Point2D();
			D.Y = BoundingRectangle.Bottom;
			D.X = BoundingRectangle.Left;

            #endregion  // define geometry and parameters

			#region build physical shape with geometry line

            // The outline has six lines: from the top at one third of the width down to 15% above
            // the bottom, across to two thirds, down to the bottom at five sixths, up to the right
            // side 15% above the bottom, up to the top-right corner, and back. Example with A at
            // (0,0), width 6 and height 2: (2,0), (2,1.7), (4,1.7), (5,2), (6,1.7), (6,0).
            Polyspline poly = new Polyspline();
            Point2D p1 = new Point2D();
            Point2D p2 = new Point2D();
            p1.X = A.X + width / 3.0;
            p1.Y = A.Y;//A-B
            p2.X = D.X + width / 3.0;
            p2.Y = D.Y  - height * .15;// C-D
            Line line1 = new Line(p1,p2);

            p1.X = D.X + width / 3.0;
            p1.Y = D.Y - height * .15;
            p2.X = D.X + width * 2 / 3.0;
            p2.Y = D.Y - height * .15;
            Line line2 = new Line(p1,p2);
            
            p1.X = D.X + width * 2 / 3.0;
            p1.Y = D.Y - height * .15;
            p2.X = D.X + width * 2 / 3 + width / 6.0;
            p2.Y = D.Y;
            Line line3 = new Line(p1,p2);

            p1.X = D.X + width * 2 / 3.0 + width / 6.0;
            p1.Y = D.Y;
            p2.X = C.X;
            p2.Y = C.Y - height * .15;
            Line line4 = new Line(p1,p2);

            p1.X = C.X;
            p1.Y = C.Y - height * .15;
            p2.X = B.X;
            p2.Y = B.Y;
            Line line5 = new Line(p1,p2);

            p1.X = B.X;
            p1.Y = B.Y;
            p2.X = A.X + width / 3.0;
            p2.Y = A.Y;
            Line line6 = new Line(p1,p2);

            poly.AddToTail(line1);
            poly.AddToTail(line2);
            poly.AddToTail(line3);
            poly.AddToTail(line4);
            poly.AddToTail(line5);
            poly.AddToTail(line6);
            // The figure is closed before it is filled, and the outline is drawn after the fill so
            // it shows on top.
            poly.CloseFigure(engine);
            Rendering.FillGeometryPrimitive(engine, poly);
            Rendering.DrawGeometryPrimitive(engine, poly);
            
			// draw the wash inlet, which consists of four lines.
            p1.X = A.X + width / 3.0;
            // The wash inlet is a closed box spanning x from 0 to width/3 and y from 15% of the
            // height to 30% above the bottom. Example with width 6 and height 2: from (0,0.3) to
            // (2,1.4).
            p1.Y = A.Y + height * .15;
            p2.X = A.X;
            p2.Y = A.Y + height * .15;
            Line line7 = new Line(p1,p2);
            
			p1.X = A.X;
            p1.Y = A.Y + height * .15;
            p2.X = A.X;
            p2.Y = D.Y - height * .30;
            Line line8 = new Line(p1,p2);
            
			p1.X = A.X;
            p1.Y = D.Y - height * .30;
            p2.X = A.X + width / 3.0;
            p2.Y = D.Y - height * .30;
            Line line9 = new Line(p1,p2);

            p1.X = A.X + width / 3.0;
            p1.Y = D.Y - height * .30;
            p2.X = A.X + width / 3.0;
            p2.Y = A.Y + height * .15;
            Line line10 = new Line(p1,p2);
            Polyspline poly2 = new Polyspline();

            poly2.AddToTail(line7);
            poly2.AddToTail(line8);
            poly2.AddToTail(line9);
            poly2.AddToTail(line10);
            poly2.CloseFigure(engine);
            Rendering.FillGeometryPrimitive(engine, poly2);
            Rendering.DrawGeometryPrimitive(engine, poly2);
            
			// Draw the weeping switch  (arc)
			Rectangle2D arcRectangle = 
				new Rectangle2D(A.X + width * 2 / 3.0 + width / 24.0, A.Y + height * .15, width / 3.0 - width /12.0 , (width / 3.0 - width /12.0)/2.0 );
			Rendering.DrawRectangle(engine, arcRectangle);
			// A square width/24 on a side (width/8 minus width/12), at x two thirds plus width/12.
			// Example with width 6: (4.5, 0.55), side 0.25, drawn as a full 360-degree circle.
			Rectangle2D arcRectangle1 = new Rectangle2D(A.X + width * 2 / 3.0 + width / 12.0, A.Y + height * .15 + width / 24.0, (width / 3.0 - width /12.0)/2.0 - width/12.0, (width / 3.0 - width / 12.0) /2.0 - width/12.0 );
			Polyspline poly3 = new Polyspline();				
			Arc ach = new Arc(arcRectangle1, 0, 360);			
			poly3.AddToTail(ach);
			Rendering.DrawGeometryPrimitive(engine, poly3);

			// The second circle sits at 21/24 of the width (5.25 when the width is 6) with the
			// same size. It starts at 180 degrees and sweeps -360, a full circle in the opposite
			// direction.
			Rectangle2D arcRectangle2 = new Rectangle2D(A.X + width * 2 / 3.0 + width / 6.0 + width / 24.0, A.Y + height * .15 + width / 24.0, (width / 3.0 - width /12.0)/2.0 - width/12.0, (width / 3.0 - width /12.0)/2.0 - width/12.0 ); 
			Polyspline poly4 = new Polyspline();				
			Arc arc10 = new Arc(arcRectangle2, 180, -360);
			poly4.AddToTail(arc10);
			Rendering.DrawGeometryPrimitive(engine, poly4);

			// Define connectpoints.
			Point2D tmppoint = new Point2D();

			// Offsets are recomputed on every paint, so they follow the current size. input1 gets
			// Y = 0.55h/2 + 0.15h = 0.425h, which is 0.85 when h = 2, and X 0.
			if (input1 != null)
            {
				tmppoint.Y = new MeasurementUnit(0, MeasurementUnitType.Millimeter);
                tmppoint.X = new MeasurementUnit(0, MeasurementUnitType.Millimeter);

                tmppoint.Y = tmppoint.Y + height * 0.55 / 2.0 + height * .15;
                input1.Offset = new Point2DExtended(tmppoint);
            }
			if (input2 != null)
            {
				tmppoint.Y = new MeasurementUnit(0, MeasurementUnitType.Millimeter);
				tmppoint.X = new MeasurementUnit(0, MeasurementUnitType.Millimeter);
                // input2 gets no offset; it keeps the West position.
                input2.PositionType = ElementPointPositionType.West;
            }

			if (output1 != null)
            {
				tmppoint.Y = new MeasurementUnit(0, MeasurementUnitType.Millimeter);
				tmppoint.X = new MeasurementUnit(0, MeasurementUnitType.Millimeter);
				tmppoint.X = tmppoint.X + width / 3.0;

				// output1 gets Y = 0.55h + 0.15h + 0.075h = 0.775h and X = width/3 with a Custom
				// position. Example with width 6 and h 2: (2, 1.55).
				tmppoint.Y = tmppoint.Y + height * 0.55 + height * .15 + height *.15 / 2.0;
				output1.PositionType = ElementPointPositionType.Custom;
                output1.Offset = new Point2DExtended(tmppoint);
			}

			if (output2 != null)
            {
				tmppoint.Y = new MeasurementUnit(0, MeasurementUnitType.Millimeter);
				tmppoint.X = new MeasurementUnit(0, MeasurementUnitType.Millimeter);
				// output2 gets X = 5/6 of the width (5 when the width is 6), Y 0, and the
				// SouthEast position.
				tmppoint.X = tmppoint.X +  width *2/3.0 + width / 6.0; 
                output2.Offset = new Point2DExtended(tmppoint);
                output2.PositionType = ElementPointPositionType.SouthEast;
			}
        
			#endregion // build physical shape with geometry line
		}
        


		/// <summary>
		/// info string
		/// </summary>
		/// <param name="engine"></param>
		protected override void DrawText(IRenderEngine engine)
		{
			// The tag is drawn unless it is empty or a single space; other whitespace is still
			// drawn.
			if(equipmentTag !="" && equipmentTag !=" ")
				RotateTag(engine);		
		}
		// Write the tag text.		
		private void RotateTag(IRenderEngine engine )
		{
			// The style and font are disposed when their using blocks end, after the tag has been
			// rendered.
			using (Style style = new Style()) // Create a new style for text
			{
				style.TextProperties.VerticalAlignment = VerticalAlignment.Bottom;
				style.TextProperties.HorizontalAlignment = StringAlignment.Near;
				style.OutlineProperties.Weight = LineWeight.Thin;

				// The font size
				using (System.Drawing.Font font = new System.Drawing.Font(Style.TextProperties.Font.Name, Style.TextProperties.Font.Size,
							Style.TextProperties.Font.Style))
				{
					// The font is a new one built from the element style's font name, size and
					// style, so disposing it leaves the element's own font alone.
					style.TextProperties.Font = font;
					engine.Graphics.SetStyle(style);

					IRenderGraphics graphics = engine.Graphics;
					ParagraphText tb = new ParagraphText("", Rectangle2D.Empty);
					tb.Text = equipmentTag;
					//Measure the text string
					Size2D size = Rendering.MeasureString(engine, equipmentTag);
					// The text box is centred on the tag location. Example: text 4 by 1 and tag at
					// (10,8) give a box at (8,7.5) of size 4 by 1.
					tb.BoundingRectangle = new Rectangle2D(EquipmentTagControlPoint.X - size.Width / 2.0, EquipmentTagControlPoint.Y - size.Height / 2.0, size.Width, size.Height);

					// A zero angle makes the rotation below leave the text unturned.
					Angle tagOrientation = new Angle(0, AngleUnitType.Radian);

					// The graphics state is saved here and restored after drawing, so the
					// transform and line weight set below do not reach later drawing.
					IRenderGraphicsState graphicsState = graphics.SaveState();
					TransformOperationQueue ops = new TransformOperationQueue();
					Point2D center = new Point2D();
					if (tb != null)
					{
						// The centre is converted to page coordinates because the transform is
						// applied in page space.
						center = CoordinateConverter.WorldToPage(this, tb.BoundingRectangle.Center);
					}
					if (tb == null)
					{
						return;
					}
					ops.Enqueue(new TransformRotate(tagOrientation, center));
					graphics.Transform = ops.GetCompositeMatrix(graphics.UnitType);

					graphics.OutlineProperties.Weight = new LineWeight (new MeasurementUnit(0.5, MeasurementUnitType.Millimeter));
					// The fill draws the text, and the outline then frames the text box at 0.5 mm.
					CoordinateConverter.WorldToPage(this, tb as IGeometryPrimitive).RenderFill(graphics);
					CoordinateConverter.WorldToPage(this, tb.BoundingRectangle).RenderOutline(graphics);											   
					graphics.RestoreState(graphicsState);					
				}
			}
		}



        public void XmlProcessUnit(XmlNode node, XmlDocument doc)
        {
            // The ParameterList element is created from node's owner document and appended to node
            // at the end.
            XmlElement elem = node.OwnerDocument.CreateElement("ParameterList");


            CycadXml xml = new CycadXml();

            xml.AppendXmlNode(elem, "EquipmentTag", equipmentTag);
            // Reads the processType field, which holds what the last ProcessType get or set left
            // there.
            xml.AppendXmlNode(elem, "Type", processType);
            // Each parameter is written as a name, a value and a unit; an empty unit is passed for
            // values without one.
            xml.AppendXmlParameterNode(elem, "Design Mode", designMode.ToString(), "");
            xml.AppendXmlParameterNode(elem, "Temperature", Temperature.Temperature, Temperature.Unit);
            xml.AppendXmlParameterNode(elem, "Pressure", Pressure.Pressure, Pressure.Unit);
            xml.AppendXmlParameterNode(elem, "Energy Balance", energyBalance.ToString(), "");
            xml.AppendXmlParameterNode(elem, "Cake Moisture", cakeMoisture.Percentage, cakeMoisture.Unit);
            xml.AppendXmlParameterNode(elem, "Solids Stream", streamOut.ToString(), "");
            xml.AppendXmlParameterNode(elem, "Wash Water Ratio", washWaterRatio.ToString(), "");
            xml.AppendXmlParameterNode(elem, "Hydraulic Pressure", hydraulicPressure.Pressure, hydraulicPressure.Unit);
            xml.AppendXmlParameterNode(elem, "Clarification Time", clarificationTime.Time, clarificationTime.Unit);
            xml.AppendXmlParameterNode(elem, "Cake Resistance", cakeResistance.ToString(), "");
            xml.AppendXmlParameterNode(elem, "Cloth Resistance", clothResistance.ToString(), "");
            xml.AppendXmlParameterNode(elem, "Cake Thickness", cakeThickness.ToString(), "");
            xml.AppendXmlParameterNode(elem, "Viscosity", viscosity.ToString(), "Pa s");
            xml.AppendXmlParameterNode(elem, "Filtration Area", filterArea.Area, filterArea.Unit);
            // Reactions are written inside ParameterList before it is attached to node.
            reactionExtList.XmlWriteReactions(elem);

            node.AppendChild(elem);
        }


        // Equipment List                
        public int EquipmentList(int row, int col,  SheetView shv)
        {
			// Equipment ist.
			int Col, Row;
            Col = col;
            Row = row;

            // Cells are filled left to right from col + 1. Example with col = 0: type in 1, column
            // 2 left blank, temperature 3, pressure 4, volume 5, design volume 6, material 7, mass
            // to 8, mass from 9, difference 10, "0.0" in 11.
            Col++;
            // When the type is empty, the processType field is copied into equipmentType, and the
            // copy stays after the call.
            if (equipmentType == "") equipmentType = processType;
            shv.Cells[Row, Col].Text = equipmentType;
			Col++;
			Col++;
            shv.Cells[Row, Col].Text = Temperature.Temperature + ", " + Temperature.Unit;
            Col++;
            shv.Cells[Row, Col].Text = Pressure.Pressure + ", " + Pressure.Unit;
			Col++;
			shv.Cells[Row, Col].Text = VolumeToUnit();
			Col++;
			shv.Cells[Row, Col].Text = VolumeDesignToUnit();
			Col++;
			shv.Cells[Row, Col].Text = MaterialsOfConstruction.ToString();

			double Massup = 0;
            double Massdown = 0;

			// One cell type with four decimal places is shared by the three mass cells.
			FarPoint.Win.Spread.CellType.NumberCellType t1 = new FarPoint.Win.Spread.CellType.NumberCellType();
			t1.DecimalPlaces = 4;   // set 4 decimal digits
            Col++;
            // Massup keeps the value used for the difference; the cell is written from a second
            // MassToUnit call.
            Massup = MassToUnit();
            shv.Cells[Row, Col].Value = MassToUnit();
			shv.Cells[Row, Col].CellType = t1;
            Col++;
			Massdown = MassFromUnit();
            shv.Cells[Row, Col].Value = Massdown;
			shv.Cells[Row, Col].CellType = t1;
			Col++;
			// Mass leaving minus mass entering the unit.
			shv.Cells[Row, Col].Value = Massdown - Massup;
			shv.Cells[Row, Col].CellType = t1;
			Col++;
			shv.Cells[Row, Col].Text = "0.0";
            // The row is returned unchanged; this method writes only one row.
            return Row;
        }

        private double MassToUnit()
		{
            // A new flow helper is created on each call and passed this element.
            MassAndEnergyFlowsProcessUnit MassandEnergyFlows = new MassAndEnergyFlowsProcessUnit();
            return MassandEnergyFlows.MassToUnit(this);
		}
        private double MassFromUnit()
		{
            MassAndEnergyFlowsProcessUnit MassandEnergyFlows = new MassAndEnergyFlowsProcessUnit();
            return MassandEnergyFlows.MassFromUnit(this);
		}
		private string VolumeToUnit()
		{
            MassAndEnergyFlowsProcessUnit massAndEnergyFlowsProcessUnit = new MassAndEnergyFlowsProcessUnit();
			int digits = 2;
			// Builds "{0:f2}", so 3.14159 becomes "3.14", followed by ", " and the volume unit.
			string formatString = "{0:f" + digits.ToString() + "}";
			double vol = massAndEnergyFlowsProcessUnit.VolumeToUnit(this);
			string unit = massAndEnergyFlowsProcessUnit.ProcessStreamVolumeUnits();
			return (String.Format(formatString, vol) + ", " + unit);
		}
		private string VolumeDesignToUnit()
		{
            MassAndEnergyFlowsProcessUnit massAndEnergyFlowsProcessUnit = new MassAndEnergyFlowsProcessUnit();
			int digits = 2;
			string formatString = "{0:f" + digits.ToString() + "}";
			// Same formatting as VolumeToUnit, using the design volume.
			double vol = massAndEnergyFlowsProcessUnit.VolumeDesignToUnit(this);
			string unit = massAndEnergyFlowsProcessUnit.ProcessStreamVolumeUnits();
			return (String.Format(formatString, vol) + ", " + unit);
		}
		// Process Design Critteria. 
		public int ProcessDesignCriteria(int Row, SheetView pdc)
		{
			int tmpRow = 0;
			// Writing starts on the row after Row.
			tmpRow = Row + 1;			

			ArrayList reactions = new ArrayList();            
            foreach (Reaction reaction in reactionExtList.ReactionList)			
			{
                reactions.Add(reaction);
			}
            // WriteReactionsPDC returns the row to continue from.
            tmpRow = reactionExtList.WriteReactionsPDC(tmpRow, pdc, reactionExtList.ReactionList);



			// One more row is added after the reactions. Example: if WriteReactionsPDC returns 15,
			// the method returns 16.
			tmpRow++;
			return tmpRow;
		}

        /// <summary>
        /// The filter's text cannot be edited.
        /// </summary>
        /// <returns></returns>
        public override bool CanEditText()
        {
            // Always false, so the text editor never opens on this element.
            return false;
        }
        #endregion // Drawing
    }
	#endregion // class FilterVariableChamber
}
