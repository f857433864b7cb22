/*
 * Represents a jaw crusher as a process unit on a diagram. It holds the unit's process settings:
 * reactions, breakage and selection functions, gradation curves, operating conditions and
 * energy-balance values. It draws either a crusher symbol or a labelled block, and keeps a movable
 * equipment tag at a fixed offset from the unit's centre. OnAddToDiagram adds the connection
 * points and places the tag; after that, OnSizePositionChanged and MoveElementPointCallback keep
 * the tag location and its offset in step. Settings are saved and loaded in a versioned archive,
 * whose read order in DeserializeObjectInfo must match the write order in SerializeObjectInfo
 * field for field. The same settings are also exported as an XML parameter list and as one row of
 * a spreadsheet equipment list.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Xml;
using System.Xml.Serialization;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Design;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Design;
using IxdaLio.Serialization;
using IxdaLio.CycadDOM.Library;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

namespace DorvoTec
{
   /// <summary>
   /// Summary description for JawCrusher.
   /// </summary>
   [Serializable]
   [CustomElementType("JawCrusher","Jordan","Cycad Mineral Processing Library")]
   [Description( "JawCrusher")]
   [CycadElement( "Process Unit" )]
   [TypeConverter( typeof( CycadElementTypeConverter ))]
	public class JawCrusher : Custom2DElement, IMill, IGradationCurves, IProcessUnit, IReactor, IDesignPointContainer, IProcessUnitResults, IEvaporationRate
	{
        bool active = true;

        //Reactions Dialog
        string parameters = "Parameters";
        /// <summary>
        /// Per-component breakage and selection functions, each expected to be a
        /// BreakageAndSelectionFunction. XmlProcessUnit exports them only under the
        /// ComponentBreakage model, and the archive stores them as a count followed by the items.
        /// </summary>
        ArrayList breakageFunctions = new ArrayList();
        /// <summary>
        /// The single breakage function that XmlProcessUnit exports under the OverallBreakage
        /// model, as a component named "Overall".
        /// </summary>
        BreakageAndSelectionFunction breakageOverall = new BreakageAndSelectionFunction();
        /// <summary>
        /// The last object in the archive; it is read back only from streams newer than 2.0.0.8.
        /// </summary>
        GradationCurves gradationCurves = new GradationCurves();
        /// <summary>
        /// Fixed text shown in the property grid for the Reactions entry; the value only gives the
        /// grid a row from which the reaction editor opens.
        /// </summary>
        string reactions = "Reactions";
        ArrayList reactionList = new ArrayList();
        /// <summary>
        /// The reactions this unit carries. They are written right after the version, exported at
        /// the end of the XML parameter list, and given a deep copy when the unit is cloned.
        /// </summary>
        ReactionExtList reactionExtList = new ReactionExtList();
        /// <summary>
        /// The same list object is handed to the design point in OnAddToDiagram, so replacing this
        /// list after the unit is added does not reach the design point.
        /// </summary>
        ArrayList componentsList = new ArrayList();
        ArrayList selectedList = new ArrayList();

        PowerAndUnit motorPower = new PowerAndUnit();
        VolumeAndUnit volume = new VolumeAndUnit();
        TemperatureAndUnit temperature = new TemperatureAndUnit();
        PressureAndUnit pressure = new PressureAndUnit();
        /// <summary>
        /// Starts as BalanceOff. It is written as an Int32 and is exported twice in the XML: once
        /// in the top parameter list and once in the energy balance list.
        /// </summary>
        eEnergyBalance energyBalance = eEnergyBalance.BalanceOff;
        HeatTransferAndUnit heatTransferCoefficient = new HeatTransferAndUnit();
        EvaporationRateAndUnit evaporationRate = new EvaporationRateAndUnit();
  
        /// <summary>
        /// Written and read as an Int32. The Reactions category property exposes it without raising
        /// change events.
        /// </summary>
        eReactorModel reactorModel = eReactorModel.RModelOff;
        /// <summary>
        /// Backs the Model property and IMill.MillingModel. It decides which breakage functions
        /// XmlProcessUnit exports.
        /// </summary>
        eMillingModel crushingModel = eMillingModel.Empirical;

        /// <summary>
        /// Exported as "Heat Duty" in the XML energy balance list and shown in the last column of
        /// the equipment list.
        /// </summary>
        EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit();
        EnergyRateAndUnit heatLoss = new EnergyRateAndUnit();

        /// <summary>
        /// Starts as Steel. It is written as an Int32 and shown as its enum name in the equipment
        /// list.
        /// </summary>
        eVesselMaterialsOfConstruction materialsOfConstruction = eVesselMaterialsOfConstruction.Steel;

        /// <summary>
        /// The heat loss exposed by the HeatLoss property. It is written in the archive and
        /// exported through EnergyLoss.XmlHeatLoss.
        /// </summary>
        EnergyLoss heatloss = new EnergyLoss();
        Shaftwork shaftWork = new Shaftwork();
        
        /// <summary>
        /// The mill load exported as "Mill Load" under EquipmentParameterList. It is read back only
        /// from streams newer than 1.0.0.6.
        /// </summary>
        MassAndUnit load = new MassAndUnit();

		Style        style       = new Style();

        /// <summary>
        /// When true, DrawShape draws a filled rectangle with Text inside instead of the crusher
        /// symbol.
        /// </summary>
        bool drawAsBlock = false;
        string undoableProperty="";

        /// <summary>
        /// The inlet on the west side. OnAddToDiagram adds it first, then the outlet, then the
        /// design point, and only when the element has no connection points yet.
        /// </summary>
        ConnectionPoint input1 = new ConnectionPoint( ConnectionPointType.Inlet, ElementPointPositionType.West, "Inlet" );
        ConnectionPoint output1 = new ConnectionPoint( ConnectionPointType.Outlet, ElementPointPositionType.East, "Outlet" );
        /// <summary>
        /// A design point on the north side, added to ConnectionPoints next to the two stream
        /// points. It is also written on its own in the archive, after the design point list.
        /// </summary>
        DesignPoint designpt = new DesignPoint( ConnectionPointType.Inlet, ElementPointPositionType.North, "Design Point" );
        /// <summary>
        /// Created by the default constructor. On load it is created only when the stored count is
        /// above zero, since the deserialization constructor does not create it.
        /// </summary>
        ConnectionPointCollection designPoints;

        /// <summary>
        /// Kept only in memory: it is not written in the archive and not copied by CloneInternals.
        /// </summary>
        Reaction reactionSingle;

        /// <summary>
        /// Starts at -1. It is stored in the archive and exposed as a read-only ProcessUnitID in
        /// the grid.
        /// </summary>
        int processUnitID = -1;
        string processType = "";
        string equipmentTag = "";
        string equipmentDescription = "";
        string equipmentType = "";

        eDesignMode designMode = eDesignMode.Aerobic;

        /// <summary>
        /// The yellow tag handle. BuildControlPoints creates it once, and the element point
        /// callbacks recognise it by comparing references with this field.
        /// </summary>
        ControlPoint pTagControlPoint = null;
        /// <summary>
        /// Default tag location, in centimetres, used until OnAddToDiagram first places the tag
        /// below the unit.
        /// </summary>
        Point2D pTagControlPointLocation = new Point2D(0.5, 0.5, MeasurementUnitType.Centimeter);
        /// <summary>
        /// The tag's displacement from the centre of the bounding rectangle. OnSizePositionChanged
        /// adds it to the centre to move the tag along with the unit.
        /// </summary>
        Point2D pTagControlPointOffset;
        /// <summary>
        /// False only for a unit built by the default constructor, which makes the first
        /// OnAddToDiagram compute a tag position. Loaded units set it true, so they keep the stored
        /// location.
        /// </summary>
        bool tagPlaced = false;

        /// <summary>
        /// How many pieces of equipment the symbol stands for. It starts at 1 and is read back only
        /// from streams newer than 1.0.0.2.
        /// </summary>
        int numberOf = 1;

		/// <summary>
		/// Sets a 0.75 point outline and creates the design point collection owned by this element.
		/// The connection points themselves are added later, in OnAddToDiagram.
		/// </summary>
		public JawCrusher() : base() 
		{

            MeasurementUnit thickness = new MeasurementUnit(0.75, MeasurementUnitType.Point);
            Style.OutlineProperties.Weight = new LineWeight(thickness);

            designPoints = new ConnectionPointCollection(this);
		}
	
  

		/// <summary>
		/// Used when loading. Field initializers still run, but designPoints is not created here,
		/// and tagPlaced is set so OnAddToDiagram keeps the location read from the stream.
		/// </summary>
		[Description("Constructor.")]
		protected JawCrusher(StructuredDeserializationArchive archive) : base(archive)
		{
            tagPlaced = true;
		}

		[Description("Serializes the object info part for the element.")]
		protected override void SerializeObjectInfo( StructuredSerializationArchive archive )
		{
			// The base element's data comes first in the stream, and DeserializeObjectInfo reads
			// the base part first in the same way.
			base.SerializeObjectInfo( archive );

            // Raise this version whenever a field is appended, and guard the matching read in
            // DeserializeObjectInfo with a "version >" check so older files still load.
            archive.WriteVersion(2,0,0,9);

            // From here on the sequence of writes is the file format. Each Write or WriteObject
            // must have a matching read at the same position in DeserializeObjectInfo, or every
            // later field is read from the wrong place.
            archive.WriteObject(reactionExtList);
            archive.WriteObject(volume);
            archive.WriteObject(temperature);
            archive.WriteObject(pressure);
            // Enum fields are stored by their integer value, so renumbering an enum member changes
            // how existing files load.
            archive.Write((int)energyBalance);
         
            archive.Write((int)reactorModel);
            archive.Write((int)designMode);
            archive.Write(this.processUnitID);
            archive.Write(this.equipmentTag);
            archive.Write(this.equipmentDescription);
            archive.Write(this.processType);

            // These three objects are written between the equipment strings and the materials of
            // construction, matching the read order.
            archive.WriteObject( heatTransferCoefficient );
            archive.WriteObject( heatTransferDuty );
            archive.WriteObject( evaporationRate );
            archive.Write((int)materialsOfConstruction);

            // A null collection is written as a zero count, so the reader always finds a count
            // here.
            if(designPoints==null) archive.Write((int)0);
            else
            {
                // The count comes first and then each entry, cast to DesignPoint. A collection
                // holding any other kind of point cannot be written this way.
                archive.Write(designPoints.Count);
                for(int i=0; i<designPoints.Count;i++) archive.WriteObject((DesignPoint)this.designPoints[i]);
            }

            // The standalone design point follows the list, and then the tag location. The tag
            // offset is not stored.
            archive.WriteObject( designpt );
            DomSerializationHelper.WritePoint2D( archive, pTagControlPointLocation );

            // The crushing model follows the tag location. On load it is read right after the
            // offset is rebuilt.
            archive.Write((int)crushingModel);

            // Heat loss and shaft work are written as a pair, which the reader takes back only
            // from streams newer than 1.0.0.1.
            archive.WriteObject(heatloss);
            archive.WriteObject(shaftWork);

            // The next fields are written in the order in which later format steps added them:
            // count of equipment, block drawing, equipment type, breakage data, load, active flag,
            // and gradation curves.
            archive.Write(numberOf);

            archive.Write(drawAsBlock);

            archive.Write(equipmentType);


            //breakage function
            archive.Write(breakageFunctions.Count);
            // Each entry is written as an object. The reader takes back as many entries as the
            // count says and casts each one with as, so an entry of another type loads as null.
            for ( int i = 0; i < breakageFunctions.Count; i++ )
            {
                archive.WriteObject( breakageFunctions[i] );
            }
            // The overall function always follows the per-component list, even when the list is
            // empty.
            archive.WriteObject( breakageOverall );
 
            archive.WriteObject(load);

            archive.Write(active);

            archive.WriteObject(gradationCurves);
       }

		[Description("Deserializes the object info part for the element.")]
		protected override void DeserializeObjectInfo( StructuredDeserializationArchive archive )
		{
			// Reads the base element's part first, mirroring SerializeObjectInfo, so that the
			// version read next lines up.
			base.DeserializeObjectInfo( archive );

			//deserialize version
			int version = archive.ReadVersion(2,0,0,9);


            if(version < DottedVersion.BuildVersion(2,0,0,0))
            {
                int n = archive.ReadInt32();
                for (int i = 0; i < n; i++)
                {
                    reactionExtList.ReactionList.Add(archive.ReadObject() as Reaction);
                }
            }
            else reactionExtList = archive.ReadObject() as ReactionExtList;

            volume = archive.ReadObject() as VolumeAndUnit;
            if (version < DottedVersion.BuildVersion(1, 0, 0, 2)) motorPower = archive.ReadObject() as PowerAndUnit;

            temperature = archive.ReadObject() as TemperatureAndUnit;
            pressure = archive.ReadObject() as PressureAndUnit;

            // Enums are written as Int32 but narrowed to Int16 before the cast, so a stored value
            // outside the Int16 range wraps rather than mapping to its original member.
            energyBalance = (eEnergyBalance)(Int16)archive.ReadInt32();
         
            reactorModel = (eReactorModel)(Int16)archive.ReadInt32();
            designMode = (eDesignMode)(Int16)archive.ReadInt32();
            // The ID and the three equipment strings are plain values read in write order: ID,
            // tag, description, process type.
            processUnitID = archive.ReadInt32();
            equipmentTag = archive.ReadString();
            equipmentDescription = archive.ReadString();
            processType = archive.ReadString();
          
            heatTransferCoefficient = archive.ReadObject() as HeatTransferAndUnit;
            heatTransferDuty = archive.ReadObject() as EnergyRateAndUnit;
            
            evaporationRate = archive.ReadObject() as EvaporationRateAndUnit;
            materialsOfConstruction = (eVesselMaterialsOfConstruction)(Int16)archive.ReadInt32();

            int n2 = 0;
            if (version != DottedVersion.BuildVersion(1, 0, 0, 1))
            {
                n2 = archive.ReadInt32();
                // The collection is created lazily only when there is something to add; with a
                // zero count a null collection stays null.
                if (designPoints == null && n2 > 0) designPoints = new ConnectionPointCollection(this);
                if (designPoints != null)
                {
                    for (int i = 0; i < n2; i++)
                    {
                        // Each listed design point passes through the designpt field, which is
                        // then overwritten by the standalone design point read just below.
                        designpt = archive.ReadObject() as DesignPoint;
                        if (designPoints != null) designPoints.Add(designpt);
                    }
                }
            }
            
            // The standalone design point is always present and is read after the list, matching
            // the write order.
            designpt = archive.ReadObject() as DesignPoint;
            // The tag location is read after the standalone design point and before the crushing
            // model, as SerializeObjectInfo writes them.
            pTagControlPointLocation =  DomSerializationHelper.ReadPoint2D( archive ); 
            // The tag's offset is not written: it is taken back from the place read, from the
            // centre OnSizePositionChanged places the tag from.
            this.pTagControlPointOffset = new Point2D(this.pTagControlPointLocation - this.BoundingRectangle.Center);

            // Narrowed through Int16 like the other enums.
            crushingModel=(eMillingModel)(Int16)archive.ReadInt32();

            if (version == DottedVersion.BuildVersion(1, 0, 0, 1)) heatLoss = archive.ReadObject() as EnergyRateAndUnit;
            else
           		if(version > DottedVersion.BuildVersion(1,0,0,1))
                {
                    heatloss = archive.ReadObject() as EnergyLoss;
                    shaftWork = archive.ReadObject() as Shaftwork;
                }

            // Each block below was appended in a later format step, so a stream at or below that
            // step keeps the field's constructor default.
            if(version > DottedVersion.BuildVersion(1,0,0,2))
                numberOf = archive.ReadInt32();

            if(version > DottedVersion.BuildVersion(1,0,0,3))
                drawAsBlock = archive.ReadBoolean();

            if(version > DottedVersion.BuildVersion(1,0,0,4))
                equipmentType = archive.ReadString();

            if(version > DottedVersion.BuildVersion(1, 0, 0, 5))
            {
                // Breakage functions are appended to the list already built by the constructor, so
                // loading into a fresh instance yields only the stored entries.
                int n = archive.ReadInt32();

                for (int i = 0; i < n; i++)
                {
                    // An entry that is not a BreakageAndSelectionFunction, or a null one, is added
                    // as null.
                    breakageFunctions.Add(archive.ReadObject() as BreakageAndSelectionFunction);
                }
                breakageOverall = archive.ReadObject() as BreakageAndSelectionFunction;
            }

            if(version > DottedVersion.BuildVersion(1,0,0,6))
                load = archive.ReadObject() as MassAndUnit;

            if(version > DottedVersion.BuildVersion(1,0,0,7))
                active = archive.ReadBoolean();

            if(version > DottedVersion.BuildVersion(2,0,0,8))
                gradationCurves = archive.ReadObject() as GradationCurves;
		}

		/// <summary>
		/// Copies unit settings into a shallow clone. Reactions, volume, temperature, pressure,
		/// style, heat transfer values, heat loss and the breakage functions get their own copies;
		/// the tag location, its offset and whether it is placed are assigned directly.
		/// </summary>
		protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		{
			// The base copy runs first, so the shallow copy already shares this unit's references
			// before the fields below replace some of them.
			base.CloneInternals( shallowCopy, resetNontransferableData );

			// A copy of another type passes through with only the base handling.
			if(shallowCopy is JawCrusher)
			{
				var other = shallowCopy as JawCrusher;
                // Goes through the property setter, so the clone raises its Reactions change
                // events.
                other.ReactionList = (ReactionExtList)this.ReactionList.Clone();
			    // Assigned through the properties, so the copy raises Volume, Temperature and
			    // Pressure change events as each value is set.
			    other.Volume = (VolumeAndUnit)this.Volume.Clone();
			    other.Temperature = (TemperatureAndUnit)this.Temperature.Clone();
			    other.Pressure = (PressureAndUnit)this.Pressure.Clone();

                // EnergyBalance goes through its setter, while reactorModel and designMode are set
                // on the fields directly, without events.
                other.EnergyBalance = this.energyBalance;
                other.reactorModel = this.reactorModel;
                other.designMode = this.designMode;

                other.equipmentTag = this.equipmentTag;
                other.equipmentDescription = this.equipmentDescription;
                // Set through the setter. The ProcessType getter recomputes the value from
                // ToString() whenever it is read.
                other.ProcessType = this.processType;

                other.heatTransferCoefficient = (HeatTransferAndUnit)this.heatTransferCoefficient.Clone();
                other.heatTransferDuty = (EnergyRateAndUnit)this.heatTransferDuty.Clone();

				// The Style setter invalidates the copy and raises Style change events.
				other.Style = (Style)this.Style.Clone();

                other.crushingModel = crushingModel;
 
                other.heatloss = (EnergyLoss)this.heatloss.Clone();

                other.equipmentType = this.equipmentType;

                // The tag location is assigned, not cloned, and tagPlaced is copied. A copy of a
                // placed unit therefore keeps the tag location when it is added to a diagram.
                other.pTagControlPointLocation = this.pTagControlPointLocation;
                other.pTagControlPointOffset = this.pTagControlPointOffset;
                other.tagPlaced = this.tagPlaced;

                // Each BreakageAndSelectionFunction is cloned so the copy's items are its own.
                other.breakageFunctions = new ArrayList();
                foreach (BreakageAndSelectionFunction function in this.breakageFunctions)
                    other.breakageFunctions.Add(function.Clone());
                other.breakageOverall = (BreakageAndSelectionFunction)this.breakageOverall.Clone();
                other.gradationCurves = (GradationCurves)this.gradationCurves.Clone();
 
			}

		}

        /// <summary>
        /// The fixed type name reported for this element, hidden from the property grid.
        /// </summary>
        [Browsable(false)]
        public override string FriendlyTypeName
        {
            get { return "JawCrusher"; }
        }

        [Browsable(false)]
        public override string Description
        {
            get { return "JawCrusher"; }
        }

        /// <summary>
        /// Creates the yellow equipment tag handle once and adds it on every build; rebuilds reuse
        /// the same control point instance, which the element point callbacks compare by reference.
        /// </summary>
        protected override ControlPointCollection BuildControlPoints()
        {
            // Control points from the base element are kept, and the tag handle is added to them.
            ControlPointCollection controlPoints = base.BuildControlPoints();

            if (pTagControlPoint == null)
            {
                // Positioned at the element's centre with an empty extended point. Its real
                // location comes from GetElementPointLocationCallback.
                pTagControlPoint = new ControlPoint(ElementPointPositionType.Center, Point2DExtended.Empty);
                pTagControlPoint.FillColor = Color.Yellow;
            }
            // The handle is added on every rebuild, including rebuilds after the first one, so it
            // always appears among the control points.
            controlPoints.Add(pTagControlPoint);

            return controlPoints;
        }

        #region ElementPoint Callbacks

        /// <summary>
        /// Claims callback support only for the tag handle; other element points are handled by the
        /// base element.
        /// </summary>
        public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
        {
            if (elementPoint == pTagControlPoint)
                return true;
            return base.GetElementPointCallbackSupported(elementPoint);
        }

        public override Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
        {
            // The tag handle is placed at the stored tag location rather than at a position
            // derived from the bounding rectangle.
            if (elementPoint == pTagControlPoint)
                return pTagControlPointLocation;
            return base.GetElementPointLocationCallback(elementPoint);
        }

        /// <summary>
        /// Every element point may move by any offset; the offset is never adjusted.
        /// </summary>
        public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset)
        {
            return true;
        }

        /// <summary>
        /// Keeps the tag offset relative to the bounding rectangle centre so OnSizePositionChanged
        /// can follow the unit when it moves.
        /// </summary>
        public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
        {
            // Only the tag handle is moved here. Other element points pass through this override
            // without any change.
            if (elementPoint == pTagControlPoint)
            {
                // Takes the current tag location and shifts it by the drag offset. For example, a
                // tag at (3, 5.5) dragged by (1, 0) ends up at (4, 5.5).
                Point2D position = EquipmentTagControlPoint;
                position.Offset(offset);

                // The offset is measured against the current centre before the new location is
                // stored. With a centre of (3, 4), the tag at (4, 5.5) gives an offset of (1,
                // 1.5).
                this.pTagControlPointOffset.X = position.X - this.BoundingRectangle.Center.X;
                this.pTagControlPointOffset.Y = position.Y - this.BoundingRectangle.Center.Y;

                // Assigned through the property, so size/position and property change events are
                // raised for the move.
                EquipmentTagControlPoint = position;
            }
        }

        #endregion

        #region Base Class Overrides

        protected override void OnAddToDiagram( Document document )
        {
            // The base element joins the document first, and then the unit's own points and tag
            // are set up.
            base.OnAddToDiagram(document);

            // The design point gets this unit's component list object, not a copy of it.
            designpt.ComponentsList = componentsList;

            // Connection points are added only when none exist, so an element that already has
            // them, such as one loaded from a file, does not get duplicates.
            if (this.ConnectionPoints.Count == 0)
            {
                ConnectionPoints.Add(input1);
                ConnectionPoints.Add(output1);
                ConnectionPoints.Add(designpt);
            }

            // Places the tag below the unit the first time it is added, with an offset's Y of 1.5
            // times the half height; for a 2 cm tall unit that is 1.5 cm. Afterwards, and for a
            // loaded unit, the stored tag location is kept and the offset is taken from it.
            if (!tagPlaced)
            {
                // Starts from the centre. Only Y of the offset is set here, so X keeps the
                // offset's existing value.
                Point2D pTagXY = this.BoundingRectangle.Center;
                this.pTagControlPointOffset.Y = (this.BoundingRectangle.Height/2)*(1.50);
                pTagXY.Offset(this.pTagControlPointOffset);
            
                // For example, a centre of (3, 4) on a 2-high unit gives an offset Y of 1.5 and a
                // tag at (3, 5.5).
                this.pTagControlPointLocation = pTagXY;
                tagPlaced = true;
            }
            else
            {
                // Recomputes the offset from the stored location. For example, a tag at (4, 6) on
                // a unit centred at (3, 4) gives an offset of (1, 2).
                this.pTagControlPointOffset.X = this.pTagControlPointLocation.X - this.BoundingRectangle.Center.X;
                this.pTagControlPointOffset.Y = this.pTagControlPointLocation.Y - this.BoundingRectangle.Center.Y;
            }
           
        }

       protected override void OnSizePositionChanged( EventArgs e )
        {
            // The base element handles the change first, and then the tag follows the unit's new
            // rectangle.
            base.OnSizePositionChanged (e);

            // A size given in pixels is replaced with a 2 by 2 inch size; sizes in other units
            // are kept.
            if (this.Size.GetUnitType() == MeasurementUnitType.Pixel)
                base.Size = new Size2D(
                    new MeasurementUnit(2, MeasurementUnitType.Inches),
                    new MeasurementUnit(2, MeasurementUnitType.Inches));

            // Rebuilds the tag position from the bounding rectangle centre plus the stored offset,
            // matching how MoveElementPointCallback measures that offset.
            Point2D pTagNew = this.BoundingRectangle.Center;

            // For example, a unit that moves so its centre is (5, 4), with an offset of (0, 1.5),
            // puts the tag at (5, 5.5).
            pTagNew.X = pTagNew.X + this.pTagControlPointOffset.X;
            pTagNew.Y = pTagNew.Y + this.pTagControlPointOffset.Y;

            // Stored on the field directly, without the events that the EquipmentTagControlPoint
            // setter raises.
            this.pTagControlPointLocation = pTagNew;

            PositionConnectionPoints();

        }
		#endregion

        private void PositionConnectionPoints()
        {
        }

        #region Process Units
        /// <summary>
        /// The setter raises no change events and only stores a new value.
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
        /// Raises changing and changed events named "Heat Loss" around the assignment, and only
        /// when the value differs under !=.
        /// </summary>
        [Category("Energy Balance")]
        [CycadElement]
        [Description("Sets the amount or returns the calculated amount of heat lost or gained from the environment.")]
        public EnergyLoss HeatLoss
        {
            get { return heatloss; }
            set
            {

                if (heatloss != value)
                {
                    RaisePropertyChangingEvent("Heat Loss");

                    heatloss = value;

                    RaisePropertyChangedEvent("Heat Loss");
                }
            }
        }

        /// <summary>
        /// Same pattern as HeatLoss, with events named "Shaft Work".
        /// </summary>
        [Category("Energy Balance")]
        [CycadElement]
        [Description("Sets the amount or returns the calculated amount of done by or to the unit by a rotating shaft (stirring).")]
        public Shaftwork ShaftWork
        {
            get { return shaftWork; }
            set
            {

                if (shaftWork != value)
                {
                    RaisePropertyChangingEvent("Shaft Work");

                    shaftWork = value;

                    RaisePropertyChangedEvent("Shaft Work");
                }
            }
        }

        /// <summary>
        /// A read-only label. Editing goes through UIReactionEventEditor, the editor registered for
        /// this property.
        /// </summary>
        [XmlIgnore]
        [Category("Calculation")]
        [Description("Reactions Property Editor")]
        [Hookable(true)]
        [InvalidateOnChanged(true)]
        [MergableProperty(false)]
        [CycadElement]
        [Editor(typeof(UIReactionEventEditor), typeof(UITypeEditor))]
        public string Reactions
        {
            get { return reactions; }
  
        }

       /// <summary>
       /// Hidden from the grid. The reaction editor and CloneInternals work through this property,
       /// and the setter raises "Reactions" events.
       /// </summary>
       [Browsable(false)]
        public ReactionExtList ReactionList
        {
            // Returns the field whether or not it is null.
            get { if (reactionExtList != null) return this.reactionExtList; return null; }
            set 
            {
                if (reactionExtList != value)
                {
                    this.RaisePropertyChangingEvent("Reactions", true);
                    this.reactionExtList = value;
                    this.RaisePropertyChangedEvent("Reactions", true);
                }
            }
        }

        /// <summary>
        /// Replaces the whole list, raising "Breakage Functions" events; adding to the returned
        /// list raises no events.
        /// </summary>
        [Browsable(false)]
        public ArrayList BreakageFunctions
        {
            get { if (breakageFunctions != null) return this.breakageFunctions; return null; }
            set
            {
                if (breakageFunctions != value)
                {
                    this.RaisePropertyChangingEvent("Breakage Functions", true);
                    this.breakageFunctions = value;
                    this.RaisePropertyChangedEvent("Breakage Functions", true);
                }
            }
        }

        /// <summary>
        /// The overall breakage function. The setter raises "Breakage Overall" events.
        /// </summary>
        [Browsable(false)]
        public BreakageAndSelectionFunction BreakageOverall
        {
            get { if (breakageOverall != null) return this.breakageOverall; return null; }
            set
            {
                if (breakageOverall != value)
                {
                    this.RaisePropertyChangingEvent("Breakage Overall", true);
                    this.breakageOverall = value;
                    this.RaisePropertyChangedEvent("Breakage Overall", true);
                }
            }
        }

        /// <summary>
        /// The setter raises "GradationCurves" events.
        /// </summary>
        [Browsable(false)]
        public GradationCurves GradationCurves
        {
            get { return this.gradationCurves; }
            set
            {
                if (gradationCurves != value)
                {
                    this.RaisePropertyChangingEvent("GradationCurves");
                    this.gradationCurves = value;
                    this.RaisePropertyChangedEvent("GradationCurves");
                }
            }
        }

        /// <summary>
        /// Another grid row whose value only labels the entry; the parameter editor opens from it.
        /// The setter stores any string without events.
        /// </summary>
        [XmlIgnore]
        [Category("Calculation")]
        [Description("Edit parameters.")]
        [Hookable(true)]
        [InvalidateOnChanged(true)]
        [MergableProperty(false)]
        [CycadElement]
        [Editor(typeof(UIMineralProcessParameterEventEditor), typeof(UITypeEditor))]
        public string Parameters
        {
            get { return parameters; }
            set { parameters = value; }
        }

        /// <summary>
        /// The crushing model. Changing it raises "Model" events and switches which breakage block
        /// XmlProcessUnit writes.
        /// </summary>
        [Category("Calculation")]
        [Description("Choose the model type for the calculation of the thickener.")]
        [CycadElement]
        public eMillingModel Model
        {
            get { return crushingModel; }

            set
            {
                if (crushingModel != value)
                {
                    this.RaisePropertyChangingEvent("Model");

                    this.crushingModel = value;
                    this.RaisePropertyChangedEvent("Model");
                }
            }
        }

        #region IMill
        /// <summary>
        /// IMill exposes the crushing model read-only.
        /// </summary>
        eMillingModel IMill.MillingModel { get { return crushingModel; } }
        /// <summary>
        /// The getter packs the current list and overall function. The setter copies value's
        /// functions into a new ArrayList, so this unit's list is a different list object that
        /// holds the same items; no change events are raised.
        /// </summary>
        BreakageAndSelectionList IMill.BreakageList { get { return BreakageAndSelectionList.Of(breakageFunctions, breakageOverall); } set { breakageFunctions = new ArrayList(value.BreakageFunctions); breakageOverall = value.BreakageOverall; } }
        #endregion

        /// <summary>
        /// The setter raises "Load" events when the value differs.
        /// </summary>
        [Category("Calculation")]
        [Description("Set the load of the mill in tonnage of solids excluding media such as balls.")]
        [CycadElement]
        public MassAndUnit Load
        {
            get { return load; }

            set
            {
                if (load != value)
                {
                    this.RaisePropertyChangingEvent("Load");

                    this.load = value;
                    this.RaisePropertyChangedEvent("Load");
                }
            }
        }

		/// <summary>
		/// The unit volume. The setter raises "Volume" events with the same true flag used by the
		/// other operating-condition properties.
		/// </summary>
		[Category("Calculation")]
		[Description("JawCrusher Volume")]
		[Hookable(true)]
		[Recordable(true)]
		[InvalidateOnChanged(true)]
        [CycadElement]
		public VolumeAndUnit Volume
		{
			get { return volume; }

			set 
			{  
				if(volume != value)
				{
					this.RaisePropertyChangingEvent( "Volume", true );

                    this.volume = value;
					this.RaisePropertyChangedEvent(  "Volume", true  );
				}
			}
		}

        /// <summary>
        /// Raises "Material" events when changed. The enum name is shown in the equipment list.
        /// </summary>
        [Category("Vessel")]
        [Description("JawCrusher vessel materials of construction")]
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged(true)]
        [CycadElement]
        public eVesselMaterialsOfConstruction MaterialsOfConstruction
        {
            get { return materialsOfConstruction; }

            set
            {
                if (materialsOfConstruction != value)
                {
                    this.RaisePropertyChangingEvent("Material", true);

                    this.materialsOfConstruction = value;
                    this.RaisePropertyChangedEvent("Material", true);
                }
            }
        }

        /// <summary>
        /// The operating temperature. It is shown in the equipment list as the value, a comma, and
        /// the unit.
        /// </summary>
        [Category("Operating Conditions")]
        [Description("JawCrusher Temperature")]
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged(true)]
        [CycadElement]
        public TemperatureAndUnit Temperature
        {
            get { return temperature; }

            set
            {
                if (temperature != value)
                {
                    this.RaisePropertyChangingEvent("Temperature", true);

                    this.temperature = value;
                    this.RaisePropertyChangedEvent("Temperature", true);
                }
            }
        }

        /// <summary>
        /// The operating pressure, shown the same way as the temperature.
        /// </summary>
        [Category("Operating Conditions")]
        [Description("JawCrusher Pressure")]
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
                    this.RaisePropertyChangingEvent("Pressure", true);

                    this.pressure = value;
                    this.RaisePropertyChangedEvent("Pressure", true);
                }
            }
        }

        /// <summary>
        /// Changing the energy balance raises "Energy Balance" events. CloneInternals copies it
        /// through this setter.
        /// </summary>
        [Category("Energy Balance")]
        [CycadElement]
        public eEnergyBalance EnergyBalance
        {
            get { return energyBalance; }

            set
            {
                if (energyBalance != value)
                {
                    this.RaisePropertyChangingEvent("Energy Balance");

                    this.energyBalance = value;
                    this.RaisePropertyChangedEvent("Energy Balance");
                }
            }
        }


        /// <summary>
        /// The evaporation rate. It is written in the XML through
        /// EvaporationRateAndUnit.XmlWriteEvaporation.
        /// </summary>
        [Category("Calculation")]
        [Description("Set the rate of evaporation of solution from the mill.")]
        [CycadElement]
        public EvaporationRateAndUnit EvaporationRate
        {
            get { return evaporationRate; }

            set
            {
                if (evaporationRate != value)
                {
                    this.RaisePropertyChangingEvent("Evaporation Rate");

                    this.evaporationRate = value;
                    this.RaisePropertyChangedEvent("Evaporation Rate");
                }
            }
        }

        /// <summary>
        /// The heat duty. The setter raises "Heat Transfer Duty" events.
        /// </summary>
        [Category("Energy Balance")]
        [CycadElement]
        public EnergyRateAndUnit HeatTransferDuty
        {
            get { return heatTransferDuty; }
            set
            {
                if (heatTransferDuty != value)
                {
                    this.RaisePropertyChangingEvent("Heat Transfer Duty");

                    this.heatTransferDuty = value;
                    this.RaisePropertyChangedEvent("Heat Transfer Duty");
                }
            }
        }

        /// <summary>
        /// A plain holder: no change events, no serialization, no copying.
        /// </summary>
        [Browsable( false )]
        public Reaction ReactionSingle
        {
            get { return reactionSingle; }
            set
            {
                this.reactionSingle = value;
            }
        }
        #endregion _JawCrusher-

        #region Rendering

        /// <summary>
        /// In block mode, draws a rectangle labelled with Text. Otherwise, draws the crusher symbol
        /// from points given as fractions of the bounding rectangle, so the symbol scales with the
        /// unit's size.
        /// </summary>
        protected override void DrawShape( IRenderEngine engine )
        {
            // Block mode fills and outlines the bounding rectangle and writes Text in it, then
            // returns before any symbol geometry is built.
            if (DrawAsBlock)
            {
                Rendering.FillGeometryPrimitive(engine, this.BoundingRectangle);
                Rendering.DrawGeometryPrimitive(engine, this.BoundingRectangle);
                Rendering.DrawString(engine, Text, this.BoundingRectangle);
                return;
            }
            else
            {
                // All symbol points are measured from the top corners of the bounding rectangle,
                // using fractions of its width and height.
                Point2D uperLeft = new Point2D(this.BoundingRectangle.Left,this.BoundingRectangle.Top);
                Point2D uperRight = new Point2D(this.BoundingRectangle.Right,this.BoundingRectangle.Top);
                // width and height are measurement units, so scaling them by a fraction gives an
                // offset in the rectangle's own units.
                MeasurementUnit width = new MeasurementUnit();
                width = this.BoundingRectangle.Width;
                MeasurementUnit height = new MeasurementUnit();
                height = this.BoundingRectangle.Height;

                Point2D p1 = new Point2D();
                Point2D p2 = new Point2D();
                Point2D p3 = new Point2D();
                Point2D p4 = new Point2D();
                Point2D p5 = new Point2D();
                Point2D p6 = new Point2D();
                Point2D p7 = new Point2D();
                Point2D p8 = new Point2D();
                Point2D p9 = new Point2D();
                Point2D p10 = new Point2D();
                Point2D p11 = new Point2D();
                Point2D p12 = new Point2D();
                Point2D p13 = new Point2D();
                Point2D p14 = new Point2D();
                Point2D p15 = new Point2D();
                Point2D p16 = new Point2D();
                Point2D p17 = new Point2D();
                Point2D p18 = new Point2D();
                Point2D p19 = new Point2D();
                Point2D p20 = new Point2D();
                Point2D p21 = new Point2D();
                Point2D p22 = new Point2D();
                Point2D p23 = new Point2D();
                Point2D p24 = new Point2D();
                Point2D p25 = new Point2D();
                Point2D p26 = new Point2D();

                // For a 2 by 2 unit whose top-right corner is at (2, 0), p1 is (2, 0.6) and p2 is
                // (2, 2), which puts them on the right edge.
                p1.X = uperRight.X;
                p1.Y = uperRight.Y + height*0.300;
                p2.X = uperRight.X;
                p2.Y = uperRight.Y + height;
                // p3 to p6 step in from the right edge: p3 is 0.45 of the width to the left, at
                // the bottom, and p5 and p6 are in the upper half.
                p3.X = uperRight.X - width*0.450;
                p3.Y = uperRight.Y + height;
                p4.X = uperRight.X - width*0.500;
                p4.Y = uperRight.Y + height*0.950;
                p5.X = uperRight.X - width*0.470;
                p5.Y = uperRight.Y + height*0.370;
                p6.X = uperRight.X - width*0.400;
                p6.Y = uperRight.Y + height*0.450;
                p7.X = uperRight.X - width*0.230;
                // height*1/9.5 is about 0.105 of the height.
                p7.Y = uperRight.Y + height*1/9.5;
                // p7 to p10 define two short vertical lines, 0.23 and 0.27 of the width in from
                // the right, running from about 0.105 to 0.4 of the height.
                p8.X = uperRight.X - width*0.270;
                p8.Y = uperRight.Y + height*1/9.5;
                p9.X = uperRight.X - width*0.230;
                p9.Y = uperRight.Y + height*0.4;
                p10.X = uperRight.X - width*0.270;
                p10.Y = uperRight.Y + height*0.4;
                // p11 to p14 are measured from the left edge and give two horizontal lines, from
                // 0.6 to 0.9 of the width, at 0.23 and 0.275 of the height.
                p11.X = uperLeft.X + width*0.6;
                p11.Y = uperRight.Y + height*0.23;
                p12.X = uperLeft.X + width*0.9;
                p12.Y = uperRight.Y + height*0.23;
                p13.X = uperLeft.X + width*0.6;
                p13.Y = uperRight.Y + height*0.275;
                p14.X = uperLeft.X + width*0.9;
                p14.Y = uperRight.Y + height*0.275;

                // p15 to p21 outline the left-hand body, running from the bottom edge out to the
                // left edge at half height and back in.
                p15.X = uperRight.X - width*0.8;
                p15.Y = uperRight.Y + height;
                p16.X = uperRight.X - width*0.95;
                p16.Y = uperRight.Y + height;
                p17.X = uperRight.X - width*0.97;
                p17.Y = uperRight.Y + height*0.850;
                p18.X = uperRight.X - width*0.985;
                p18.Y = uperRight.Y + height*0.68;
                p19.X = uperRight.X - width;
                p19.Y = uperRight.Y + height*0.500;
                p20.X = uperRight.X - width*0.97;
                p20.Y = uperRight.Y + height*0.385;
                // p21 to p24 sit between 0.15 and 0.185 of the width from the left. p22 to p24 are
                // the inner ends of the three lines drawn from p17, p18 and p19.
                p21.X = uperLeft.X + width*0.15;
                p21.Y = uperRight.Y + height*0.35;
                p22.X = uperLeft.X + width*0.16;
                p22.Y = uperRight.Y + height*0.45;
                p23.X = uperLeft.X + width*0.17;
                p23.Y = uperRight.Y + height*0.62;
                p24.X = uperLeft.X + width*0.185;
                p24.Y = uperRight.Y + height*0.795;
                // p25 and p26 run down from the top edge at 0.05 of the width and begin the open
                // outline that geometry3 draws.
                p25.X = uperLeft.X + width*0.05;
                p25.Y = uperRight.Y;
                p26.X = uperLeft.X + width*0.05;
                p26.Y = uperRight.Y + height*0.200;
                Point2D p27 = new Point2D();
                Point2D p28 = new Point2D();

                // p27 to p30 form the small shape drawn by geometry4, which runs from p28 at the
                // bottom back up to p27.
                p27.X = uperLeft.X + width*0.165;
                p27.Y = uperRight.Y + height*0.35;
                p28.X = uperLeft.X + width*0.215;
                p28.Y = uperRight.Y + height;
                Point2D p29 = new Point2D();
                Point2D p30 = new Point2D();

                p29.X = uperLeft.X + width*0.265;
                p29.Y = uperRight.Y + height*0.850;
                p30.X = uperLeft.X + width*0.235;
                p30.Y = uperRight.Y + height*0.450;

                // Each Line joins two of the points above. The polysplines below chain these lines
                // into outlines.
                Line lineP1P2 = new Line(p1,p2);
                Line lineP2P3 = new Line(p2,p3);
                Line lineP3P4 = new Line(p3,p4);
                Line lineP4P5 = new Line(p4,p5);
                Line lineP5P6 = new Line(p5,p6);
                // Returns to p3 rather than p1, so geometry1 ends in a loop p3-p4-p5-p6-p3 after
                // the edge segment p1-p2-p3.
                Line lineP6P3 = new Line(p6,p3);

                Line lineP7P9 = new Line(p7,p9);
                Line lineP8P10 = new Line(p8,p10);

                Line lineP11P12 = new Line(p11,p12);
                Line lineP13P14 = new Line(p13,p14);

                Line lineP15P16 = new Line(p15,p16);
                Line lineP16P19 = new Line(p16,p19);
                Line lineP19P20 = new Line(p19,p20);
                Line lineP20P21 = new Line(p20,p21);
                Line lineP21P15 = new Line(p21,p15);
                Line lineP17P24 = new Line(p17,p24);
                Line lineP18P23 = new Line(p18,p23);
                Line lineP19P22 = new Line(p19,p22);

                Line lineP25P26 = new Line(p25,p26);
                Line lineP26P27 = new Line(p26,p27);
                Line lineP27P28 = new Line(p27,p28);
                Line lineP28P29 = new Line(p28,p29);
                Line lineP29P30 = new Line(p29,p30);
                Line lineP30P27 = new Line(p30,p27);

                // The circles are sized from the width on both axes, so they stay round only while
                // the unit is square, as with the 2 cm by 2 cm default.
                Arc arcP4 = new Arc(new Rectangle2D(
                    this.BoundingRectangle.Right - width*0.5,
                    this.BoundingRectangle.Top,
                    width*0.5,
                    width*0.5),
                    0,360);

                // A circle 0.46 of the width across, set 0.52 of the width in from the left and
                // 1/47 of the width down from the top, inside the larger circle drawn first.
                Arc arcP5 = new Arc(new Rectangle2D(
                    this.BoundingRectangle.Left + width*0.52,
                    this.BoundingRectangle.Top + width*1/47, 
                    width*0.46, width*0.46),
                    0,360);

                // A smaller circle 0.3 of the width across, with its top at 0.1 of the width below
                // the unit's top.
                Arc arcP14 = new Arc(new Rectangle2D(
                    this.BoundingRectangle.Left + width*0.6,
                    this.BoundingRectangle.Top + width*1/10,
                    width*0.3, width*0.3),
                    0,360);

                // The smallest circle, 0.06 of the width across, with its corner at (0.72, 0.22)
                // of the width from the top-left corner.
                Arc arcP15 = new Arc(new Rectangle2D(
                    this.BoundingRectangle.Left + width*0.72,
                    this.BoundingRectangle.Top + width*0.22,
                    width*0.06, width*0.06),
                    0,360);

                // geometry1 is the right-hand outline that is filled and outlined first.
                Polyspline geometry1 = new Polyspline();
                geometry1.AddToTail(lineP1P2);
                geometry1.AddToTail(lineP2P3);
                geometry1.AddToTail(lineP3P4);
                geometry1.AddToTail(lineP4P5);
                geometry1.AddToTail(lineP5P6);
                geometry1.AddToTail(lineP6P3);

                Polyspline geometry2 = new Polyspline();
                geometry2.AddToTail(lineP15P16);
                geometry2.AddToTail(lineP16P19);
                geometry2.AddToTail(lineP19P20);
                geometry2.AddToTail(lineP20P21);
                geometry2.AddToTail(lineP21P15);
                // Only this outline is closed explicitly; the other polysplines are left open.
                geometry2.CloseFigure();

                // geometry3 is drawn as an outline only, while geometry4 is both filled and
                // outlined.
                Polyspline geometry3 = new Polyspline();
                geometry3.AddToTail(lineP25P26);
                geometry3.AddToTail(lineP26P27);
                geometry3.AddToTail(lineP27P28);

                Polyspline geometry4 = new Polyspline();
                geometry4.AddToTail(lineP28P29);
                geometry4.AddToTail(lineP29P30);
                geometry4.AddToTail(lineP30P27);

                // Drawing order sets what covers what: the bodies come first, then the filled
                // circles over them, and then the lines, which stay visible on top of the fills.
                Rendering.FillGeometryPrimitive(engine, geometry1);
                Rendering.DrawGeometryPrimitive(engine, geometry1);

                Rendering.FillGeometryPrimitive(engine, geometry2);
                Rendering.DrawGeometryPrimitive(engine, geometry2);

                Rendering.FillGeometryPrimitive(engine, arcP4);
                Rendering.DrawGeometryPrimitive(engine, arcP4);

                Rendering.FillGeometryPrimitive(engine, arcP5);
                Rendering.DrawGeometryPrimitive(engine, arcP5);

                Rendering.FillGeometryPrimitive(engine, arcP14);
                Rendering.DrawGeometryPrimitive(engine, arcP14);

                // These lines are outlined only, never filled.
                Rendering.DrawGeometryPrimitive(engine, lineP7P9);
                Rendering.DrawGeometryPrimitive(engine, lineP8P10);
                Rendering.DrawGeometryPrimitive(engine, lineP11P12);

                Rendering.DrawGeometryPrimitive(engine, lineP13P14);

                Rendering.FillGeometryPrimitive(engine, arcP15);
                Rendering.DrawGeometryPrimitive(engine, arcP15);

                Rendering.DrawGeometryPrimitive(engine, lineP17P24);
                Rendering.DrawGeometryPrimitive(engine, lineP18P23);
                Rendering.DrawGeometryPrimitive(engine, lineP19P22);

                Rendering.DrawGeometryPrimitive(engine, geometry3);

                Rendering.FillGeometryPrimitive(engine, geometry4);
                Rendering.DrawGeometryPrimitive(engine, geometry4);
            }
        }

        protected override void DrawText( IRenderEngine engine )
        {
            // The base element's text is drawn first, and the equipment tag is drawn after it.
            base.DrawText (engine);

            // A tag that is empty or a single space is not drawn.
            if (this.EquipmentTag!="" && this.EquipmentTag!=" ")
            {
                RotateTag(engine);
            }
        }

        /// <summary>
        /// Draws the tag centred on the tag control point. The rotation angle is fixed at 0
        /// degrees, so the transform only sets the pivot point.
        /// </summary>
        private void RotateTag(IRenderEngine engine)
        {

            // A temporary style for the tag, disposed when drawing ends: bottom and near
            // alignment, with a thin outline.
            using (Style textStyle = new Style())
            {
                textStyle.TextProperties.VerticalAlignment = VerticalAlignment.Bottom;
                textStyle.TextProperties.HorizontalAlignment = StringAlignment.Near;
                textStyle.OutlineProperties.Weight = LineWeight.Thin;

                // Builds a new font with the same name, size and style as the element's text font,
                // disposed by the using block.
                using (Font font = new Font(this.Style.TextProperties.Font.Name,
                            this.Style.TextProperties.Font.Size, this.Style.TextProperties.Font.Style))
                {

                    textStyle.TextProperties.Font = font;

                    // The graphics style is set before the string is measured, so the measured
                    // size matches the font that is drawn.
                    engine.Graphics.SetStyle(textStyle);

                    IRenderGraphics graphics = engine.Graphics;

                    // Starts empty. The tag text and the centred rectangle are filled in below.
                    ParagraphText paragraph = new ParagraphText( "", Rectangle2D.Empty );

                    paragraph.Text = EquipmentTag;
                    Size2D paraSize = Rendering.MeasureString(engine, EquipmentTag);
                    // Centres the text box on the tag point. For a tag 1.0 wide and 0.4 high at
                    // (3, 5), the box is at (2.5, 4.8).
                    paragraph.BoundingRectangle = new Rectangle2D(
                            EquipmentTagControlPoint.X - paraSize.Width / 2,
                            EquipmentTagControlPoint.Y - paraSize.Height / 2,
                            paraSize.Width, paraSize.Height);

                    // A fixed 0 degree rotation.
                    Angle angle = new Angle(0, AngleUnitType.Degree);

                    // The graphics state is saved before the transform is applied and restored
                    // after drawing, so the rotation and the thinner outline do not carry over to
                    // later drawing.
                    IRenderGraphicsState graphicsState = graphics.SaveState();
                    TransformOperationQueue transform = new TransformOperationQueue();

                    Point2D rotationPoint = new Point2D();
                    // The pivot is taken in page coordinates, because the transform is applied to
                    // page-space drawing.
                    if (paragraph != null)
                        rotationPoint = CoordinateConverter.WorldToPage(this, paragraph.BoundingRectangle.Center);

                    if (paragraph != null)
                        transform.Enqueue(new TransformRotate(angle, rotationPoint));

                    // The rotation queue is turned into one matrix in the graphics' own unit type.
                    graphics.Transform = transform.GetCompositeMatrix(graphics.UnitType);

                    // This half-point weight is applied to the tag outline, and it lasts only
                    // until the state is restored.
                    graphics.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.5, MeasurementUnitType.Point));

                    // Fills the tag text, and then draws an outline around the tag's bounding
                    // rectangle, both converted from world to page coordinates.
                    CoordinateConverter.WorldToPage(this,
                        paragraph as IGeometryPrimitive).RenderFill(graphics);

                    CoordinateConverter.WorldToPage(this,
                        paragraph.BoundingRectangle).RenderOutline(graphics);

                    // Restoring the state also drops the style set on the graphics earlier in this
                    // method.
                    graphics.RestoreState(graphicsState);
                }
            }
        }
        #endregion _Rendering_

        #region CalculationMode

        /// <summary>
        /// The setter raises events with a false flag, like the appearance properties, and only
        /// when the value changes.
        /// </summary>
        [Category("Custom Properties")]
        [Description("Gets or sets the NonUndoableProperty's value.")]
        [InvalidateOnChanged(true)]
        public string UndoableProperty
        {
            get { return undoableProperty; }

            set
            {
                if (undoableProperty != value)
                {
                    this.RaisePropertyChangingEvent("UndoableProperty", false);

                    this.undoableProperty = value;
                    this.RaisePropertyChangedEvent("UndoableProperty", false);
                }
            }
        }


        #endregion CalculationMode

        #region PublicProperties

        /// <summary>
        /// Hides the base property so the setter can raise "Visible" events and invalidate between
        /// the changing and changed events.
        /// </summary>
        [Category("Appearance")]
        [Description("Visibility")]
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged(true)]
        [MergableProperty( false )]
        [CycadElement]
        public new bool Visible
        {
            get { return base.Visible; }
            set
            {
                if(base.Visible != value)
                {
                    this.RaisePropertyChangingEvent( "Visible", false );

                    base.Visible = value;
                    this.Invalidate();
                    this.RaisePropertyChangedEvent( "Visible", false );
                }
            }
        }

        /// <summary>
        /// The label drawn inside the rectangle when DrawAsBlock is true.
        /// </summary>
        [Category("Appearance")]
        [Description("Text description that is drawn when the unit is drawn as a block.")]
        [Hookable(true)]
        [Recordable(true)]
        [InvalidateOnChanged(true)]
        [MergableProperty( false )]
        [CycadElement]
        public new string Text
        {
            get { return base.Text; }
            set
            {
                // Only a value different from the current text raises events and invalidates.
                if( !(base.Text == value) )
                {
                    this.RaisePropertyChangingEvent( "Text", false );

                    base.Text = value;
                    this.Invalidate();
                    this.RaisePropertyChangedEvent( "Text", false );
                }
            }
        }

        /// <summary>
        /// Compared with the current style using !=. On a change the setter raises "Style" events
        /// and invalidates.
        /// </summary>
        [Category("Appearance")]
        [Description("Style")]
        [CycadElement]
        public new Style Style
        {
            get { return base.Style; }
            set
            {
                if(this.Style != value)
                {
                    this.RaisePropertyChangingEvent( "Style", true );

                    base.Style = value;
                    this.Invalidate();
                    this.RaisePropertyChangedEvent( "Style", true );
                 }
            }
        }

        /// <summary>
        /// This setter raises "Size" events. OnSizePositionChanged still swaps a size given in
        /// pixels for the default size.
        /// </summary>
        [Category("Appearance")]
        [Description("Size")]
        [CycadElement]
        public new Size2D Size
        {
            get { return base.Size; }
            set
            {
                if (this.Size != value)
                {
                    this.RaisePropertyChangingEvent("Size", false);

                    base.Size = value;
                    this.Invalidate();
                    this.RaisePropertyChangedEvent("Size", false);
                }
            }
        }

        /// <summary>
        /// Raises "Opacity" events and invalidates only when the value differs.
        /// </summary>
        [Category("Appearance")]
        [Description("Opacity")]
        [CycadElement]
        public new float Opacity
        {
            get { return base.Opacity; }
            set
            {
                if(base.Opacity != value)
                {
                    this.RaisePropertyChangingEvent( "Opacity", false );

                    base.Opacity = value;
                    this.Invalidate();
                    this.RaisePropertyChangedEvent( "Opacity", false );
                }
            }
        }

        /// <summary>
        /// Switches between the symbol and block drawing in DrawShape, invalidating the element so
        /// it is redrawn.
        /// </summary>
        [Category("Appearance")]
        [Description("Draw the unit as a block. Used when the drawing type is a Block Flow Diagram")]
        [CycadElement]
        public bool DrawAsBlock
        {
            get { return drawAsBlock; }
            set
            {
                if(drawAsBlock != value)
                {
                    this.RaisePropertyChangingEvent( "Draw As Block");
 
                    drawAsBlock = value;
                    this.Invalidate();
                    this.RaisePropertyChangedEvent("Draw As Block");
                }
            }
        }

        /// <summary>
        /// The pin point. A change raises "Pinpoint" events and invalidates.
        /// </summary>
        [Category("Appearance")]
        [Description("Pinpoint")]
        [CycadElement]
        public new ElementPinPoint PinPoint
        {
            get { return base.PinPoint; }
            set
            {
                if(this.PinPoint != value)
                {
                    this.RaisePropertyChangingEvent( "Pinpoint", false );

                    base.PinPoint = value;
                    this.Invalidate();
                    this.RaisePropertyChangedEvent( "Pinpoint", false );
                }
            }
        }

        /// <summary>
        /// Read-only wrapper over the base collection, so it can carry grid attributes.
        /// OnAddToDiagram fills it.
        /// </summary>
        [Category("Process Unit")]
        [Description("Connection points for the connection of input and output streams to the unit")]
        [CycadElement]
        public new ConnectionPointCollection ConnectionPoints
        {
            get { return base.ConnectionPoints; }
           
        }

        /// <summary>
        /// Stored as an Int32 after the shaft work in the archive.
        /// </summary>
        [Category("Process Unit")]
        [Description("The number of pieces of equipment that is represented by this symbol.")]
        [CycadElement]
        public int NumberOf
        {
            get { return numberOf; }
            // Unlike the other setters, this raises change events even when the value is
            // unchanged.
            set
            {
                this.RaisePropertyChangingEvent("NumberOf", false);

                numberOf = value;

                this.RaisePropertyChangedEvent("NumberOf", false);
           }
        }

        /// <summary>
        /// Replaces the collection without raising events. A null collection is written as a zero
        /// count.
        /// </summary>
        [Browsable(false)]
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
        /// The standalone design point. It is added to ConnectionPoints and written on its own in
        /// the archive; the setter raises no events.
        /// </summary>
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

        /// <summary>
        /// Replaced without events. A unit already on a diagram keeps handing its design point the
        /// list it had when it was added.
        /// </summary>
        [Browsable(false)]
        public ArrayList ComponentsList
        {
            get { return componentsList;}
            set
            {
               componentsList  = value;
            }
        }

        /// <summary>
        /// Raises "Selected" events when replaced. It is not serialized or cloned.
        /// </summary>
        [Browsable(false)]
        public ArrayList SelectedList
        {
            get
            {
                if (selectedList != null) return this.selectedList; return null;
            }

            set
            {

                if (selectedList != value)
                {
                    this.RaisePropertyChangingEvent("Selected", true);
                    this.selectedList = value;
                    this.RaisePropertyChangedEvent("Selected", true);
                }

            }

        }

        /// <summary>
        /// Whether the unit is calculated. The setter raises "Active" events.
        /// </summary>
        [Category("Calculation")]
        [Description("Set whether the unit is to be calculated.")]
        [CycadElement]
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
        /// Read-only in the grid, but the setter accepts any new value without raising events.
        /// </summary>
        [Category("Process Unit")]
        [ReadOnly(true)]
        [Description("The ProcessUnitID value, which is set automatically")]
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

        [Category("Process Unit")]
        [Description("Gets or sets the Process Type.")]
        [CycadElement]
        public string ProcessType
        {
            // Derives the type from the second dot-separated part of ToString() and overwrites the
            // stored processType on every read. For "DorvoTec.JawCrusher" that gives
            // "JawCrusher". A string with no dot makes splitString[1] throw.
            get
            {
                string strXMLValue = this.ToString();
                var splitString = strXMLValue.Split(new char[] {'.'});
                this.processType = splitString[1];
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
        /// Invalidates on change so DrawText redraws the tag. An empty string or a single space
        /// hides it.
        /// </summary>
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
            set 
            {
                if (equipmentTag != value)
                {
                    this.equipmentTag = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Stored in the archive and redrawn on change; the setter raises no property events.
        /// </summary>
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
            set
            {
                if (equipmentDescription != value)
                {
                    this.equipmentDescription = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// If left empty, EquipmentList fills it with the process type.
        /// </summary>
        [Category("Process Unit")]
        [Description("The type, model or additional name of the equipment.")]
        [CycadElement]
        [Editor(typeof(MultilineTextEditor), typeof (UITypeEditor))]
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
                    this.equipmentType = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Changes the model without raising events.
        /// </summary>
        [Category("Reactions")]
        [Description("The type of reactor model to be used.")]
        public eReactorModel ReactorModel
        {
            get { return reactorModel; }
            set
            {
                if (reactorModel != value)
                    reactorModel = value;
            }
        }

        /// <summary>
        /// Read-only in the grid. MoveElementPointCallback and GetElementPointLocationCallback use
        /// it as the tag's location.
        /// </summary>
        [ReadOnly(true)]
        [Category("Process Unit")]
        [Description("Position of the TagControlPoint")]
        public Point2D EquipmentTagControlPoint
        {
            get { return pTagControlPointLocation; }
            set
            {
                Point2D newValue = value;

                // The tag location change is raised as a size/position change as well as a
                // property change, so the diagram redraws the tag area.
                if (this.pTagControlPointLocation != newValue)
                {
                    this.RaisePropertyChangingEvent("pTagControlPoint");
                    this.RaiseSizePositionChangingEvent();

                    this.pTagControlPointLocation = newValue;

                    this.RaiseSizePositionChangedEvent();
                    this.RaisePropertyChangedEvent("pTagControlPoint");
                }
            }
        }
        
        #endregion

        #region Xml

        /// <summary>
        /// Writes the unit's parameters as one ParameterList child of node. Breakage parameters are
        /// written only for the ComponentBreakage model (one Component node per function) or the
        /// OverallBreakage model (a single "Overall" node); with any other model the breakage list
        /// is created but never attached.
        /// </summary>
        public void XmlProcessUnit(XmlNode node, XmlDocument doc)
        {
            // Elements are created from node's owner document, so node must already belong to a
            // document.
            XmlElement parameterList = node.OwnerDocument.CreateElement("ParameterList");
            CycadXml cycadXml = new CycadXml();

            cycadXml.AppendXmlNode(parameterList, "EquipmentTag", equipmentTag);
            // Writes the stored processType field, which holds whatever the ProcessType getter or
            // setter last put in it.
            cycadXml.AppendXmlNode(parameterList, "Type", processType);
            cycadXml.AppendXmlParameterNode(parameterList, "Volume", Volume.Volume, Volume.Unit);
            cycadXml.AppendXmlParameterNode(parameterList, "Temperature", Temperature.Temperature, Temperature.Unit);
            cycadXml.AppendXmlParameterNode(parameterList, "Pressure", Pressure.Pressure, Pressure.Unit);
            // Energy balance appears both here and inside EnergyBalanceList.
            cycadXml.AppendXmlParameterNode(parameterList, "Energy Balance", energyBalance.ToString(), "");
            cycadXml.AppendXmlParameterNode(parameterList, "Milling Model", crushingModel.ToString(), "");
            // Each XmlWrite helper is called on a new object, with the value to write passed as an
            // argument.
            new EvaporationRateAndUnit().XmlWriteEvaporation(evaporationRate, parameterList);

            //Equipment parameters
            XmlElement equipmentParameterList = node.OwnerDocument.CreateElement("EquipmentParameterList");
            // The load is the only equipment parameter, and it sits under its own
            // EquipmentParameterList child.
            cycadXml.AppendXmlParameterNode(equipmentParameterList, "Mill Load", load.Mass, load.Unit);
            parameterList.AppendChild(equipmentParameterList);

            //Energy balance
            XmlElement energyBalanceList = parameterList.OwnerDocument.CreateElement("EnergyBalanceList");
            cycadXml.AppendXmlParameterNode(energyBalanceList, "Energy Balance", energyBalance.ToString(), "");
            cycadXml.AppendXmlParameterNode(energyBalanceList, "Heat Duty", heatTransferDuty.EnergyRate, heatTransferDuty.Unit);
            // Heat loss and shaft work are appended to the energy balance list by their own types'
            // helpers.
            new EnergyLoss().XmlHeatLoss(heatloss, energyBalanceList);
            new Shaftwork().XmlShaftwork(shaftWork, energyBalanceList);
            parameterList.AppendChild(energyBalanceList);

            //Breakage parameters
            XmlElement breakageParameterList = parameterList.OwnerDocument.CreateElement("BreakageParameterList");
            if (crushingModel == eMillingModel.ComponentBreakage)
            {
                for (int i = 0; i < breakageFunctions.Count; i++)
                {
                    // The cast throws if the list holds anything other than a
                    // BreakageAndSelectionFunction.
                    BreakageAndSelectionFunction function = (BreakageAndSelectionFunction)breakageFunctions[i];
                    XmlNode componentNode = cycadXml.AppendXmlNodeName(breakageParameterList, "Component", function.Component);
                    AppendBreakageParameters(cycadXml, componentNode, function);
                }
                parameterList.AppendChild(breakageParameterList);
            }
            else if (crushingModel == eMillingModel.OverallBreakage)
            {
                XmlNode overallNode = cycadXml.AppendXmlNodeName(breakageParameterList, "Component", "Overall");
                AppendBreakageParameters(cycadXml, overallNode, breakageOverall);
                parameterList.AppendChild(breakageParameterList);
            }

            // Reactions are appended last, after any breakage block, and then the whole list is
            // attached to node.
            reactionExtList.XmlWriteReactions(parameterList);
            node.AppendChild(parameterList);
        }

        /// <summary>
        /// Writes the function name and six parameters as text values with an empty unit, in the
        /// order Function, S1, alpha, K, n1, n2, Minimum Size.
        /// </summary>
        private void AppendBreakageParameters(CycadXml cycadXml, XmlNode componentNode, BreakageAndSelectionFunction function)
        {
            cycadXml.AppendXmlParameterNode(componentNode, "Function", function.FunctionName.ToString(), "");
            cycadXml.AppendXmlParameterNode(componentNode, "S1", function.ParameterS.ToString(), "");
            cycadXml.AppendXmlParameterNode(componentNode, "alpha", function.ParameterAlpha.ToString(), "");
            cycadXml.AppendXmlParameterNode(componentNode, "K", function.ParameterK.ToString(), "");
            cycadXml.AppendXmlParameterNode(componentNode, "n1", function.ParameterN1.ToString(), "");
            cycadXml.AppendXmlParameterNode(componentNode, "n2", function.ParameterN2.ToString(), "");
            cycadXml.AppendXmlParameterNode(componentNode, "Minimum Size", function.ParameterMinimumSize.ToString(), "");
        }

        #endregion

        #region IProcessUnit

        /// <summary>
        /// Fills one equipment list row from col + 1 onward, leaving one column blank after the
        /// type. The returned row is the same row that was passed in.
        /// </summary>
        public int EquipmentList(int row, int col, SheetView shv)
        {
            // row is only read and returned. The columns start one after col.
            int column = col;
            int rw = row;

            column++;
            // An empty equipment type is filled with the process type, and that value is stored on
            // the unit, not only shown in the cell.
            if (equipmentType == "")
                equipmentType = processType;
            shv.Cells[rw, column].Text = equipmentType;

            // The second increment skips a column, so the temperature lands three columns after
            // col.
            column++;
            column++;

            //Temperature
            shv.Cells[rw, column].Text = Temperature.Temperature + ", " + Temperature.Unit;

            //Pressure
            column++; shv.Cells[rw, column].Text = Pressure.Pressure + ", " + Pressure.Unit;

            //Volume
            column++; shv.Cells[rw, column].Text = VolumeToUnit();

            //Design Volume
            column++; shv.Cells[rw, column].Text = this.VolumeDesignToUnit();

            //Materials of Construction
            column++; shv.Cells[rw, column].Text = this.MaterialsOfConstruction.ToString();


            // Mass in and out are computed through MassAndEnergyFlowsProcessUnit and shown to 4
            // decimal places.
            double mIn = 0, mOut = 0;
            NumberCellType nct1 = new NumberCellType();
            nct1.DecimalPlaces = 4;

            //Mass In
            column++;
            // The mass in is computed twice here; the value written to the cell comes from a
            // second call to MassToUnit.
            mIn = MassToUnit();
            shv.Cells[rw, column].Value = MassToUnit();
            shv.Cells[rw, column].CellType = nct1;
            
            
            //Mass Out
            column++;
            // The mass out is computed once and used both for its own cell and for the change
            // cell.
            mOut = MassFromUnit();
            shv.Cells[rw, column].Value = mOut;
            shv.Cells[rw, column].CellType = nct1;

            //Mass Change
            column++;
            // Positive when more mass leaves the unit than enters it.
            shv.Cells[rw, column].Value = mOut - mIn;
            shv.Cells[rw, column].CellType = nct1;

            //Heat Exchanged
            column++;
            // The heat duty is shown with a space before the unit, not the comma used in the other
            // columns.
            shv.Cells[rw, column].Text = heatTransferDuty.EnergyRate + " " + heatTransferDuty.Unit;

            return rw;
        }

        /// <summary>
        /// Creates a new flow helper on each call and asks it for the mass flowing into this unit.
        /// </summary>
        private double MassToUnit()
        {
            MassAndEnergyFlowsProcessUnit tm = new MassAndEnergyFlowsProcessUnit();

            return tm.MassToUnit(this);
        }

        /// <summary>
        /// Creates a new flow helper and asks it for the mass leaving this unit.
        /// </summary>
        private double MassFromUnit()
        {
            MassAndEnergyFlowsProcessUnit tm = new MassAndEnergyFlowsProcessUnit();
            return (tm.MassFromUnit(this));
        }

        /// <summary>
        /// Formats the flow helper's volume to two decimals and appends the process stream volume
        /// unit.
        /// </summary>
        private string VolumeToUnit()
        {
           MassAndEnergyFlowsProcessUnit tm = new MassAndEnergyFlowsProcessUnit();
           var tempPrecision = 2;
           string valueFormat;
           // Builds "{0:f2}", so a volume of 3.14159 is shown as "3.14, " followed by the unit.
           valueFormat = "{0:f" + tempPrecision.ToString() + "}";
           double pStreamVt = tm.VolumeToUnit(this);
           string unitPsVol = tm.ProcessStreamVolumeUnits();
           return String.Format(valueFormat, pStreamVt) + ", " + unitPsVol;
        }

        /// <summary>
        /// The design volume counterpart of VolumeToUnit, with the same two-decimal format and the
        /// same unit.
        /// </summary>
        private string VolumeDesignToUnit()
        {
            MassAndEnergyFlowsProcessUnit tm = new MassAndEnergyFlowsProcessUnit();
            var tempPrecision = 2;
            string valueFormat;
            valueFormat = "{0:f" + tempPrecision.ToString() + "}";
            double pStreamD = tm.VolumeDesignToUnit(this);
            string  unitPsVol = tm.ProcessStreamVolumeUnits();
            return String.Format(valueFormat, pStreamD) + ", " + unitPsVol;
        }

        /// <summary>
        /// Writes nothing to the sheet; it only advances the row by one.
        /// </summary>
        public int ProcessDesignCriteria(int Row, SheetView pdc)
        {
            int r = Row;

            r++;

            return r;
        }

        #endregion

        /// <summary>
        /// Text on the canvas cannot be edited in place; the block label is set through the Text
        /// property.
        /// </summary>
        public override bool CanEditText()
        {
            // The canvas never offers in-place text editing for this element.
            return false;
        }
    }
}
