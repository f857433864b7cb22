/*
 * Models a diagram element that draws two stacked pump bodies, with an inlet header on the left
 * and a discharge header on the right, and holds the process data reported for it. Operating
 * conditions, energy-balance objects, tags and point collections live in private fields.
 * SerializeObjectInfo writes them and DeserializeObjectInfo reads them back in one fixed order,
 * with only the last two fields gated on the stream version. Each text tag is kept as an offset
 * from the bounding-box centre. Moving a tag handle updates that offset, and adding, moving or
 * resizing the element rebuilds the tag locations from it; DrawText then draws the tags there.
 * DrawShape paints the symbol from proportions of the box, and XmlProcessUnit, EquipmentList and
 * ProcessDesignCriteria write the same data to XML and to spreadsheet sheets.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Collections;
using System.ComponentModel;
using System.Xml;

using IxdaLio.Serialization;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Design;
using IxdaLio.CycadDOM.Measurement;


using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

namespace DorvoTec
{
    /// <summary>
    /// The attributes attach a custom element type entry and the element type converter. The class
    /// acts as its own container for design, controller and data points, keeping each kind in a
    /// separate collection that it owns alongside the base ConnectionPoints.
    /// </summary>
    [CustomElementType( "PumpStandby", "Frank Caldatec", "Old Library" )]
    [TypeConverter( typeof( CycadElementTypeConverter ) )]
    public class PumpStandby : Custom2DElement, IProcessUnit, IControllerPointContainer,
       IDataPointContainer, IDesignPointContainer, IProcessUnitResults
    {
        #region internal state

        /// <summary>
        /// Set only through DrawAsBlock. SerializeObjectInfo does not write it and CloneInternals
        /// does not copy it, so a loaded or copied element starts from false.
        /// </summary>
        private bool drawAsBlock = false;

        /// <summary>
        /// Each collection is created with this element as owner, and the parameterless constructor
        /// puts one point in each. The designPoints collection is never written to the archive;
        /// only the single designpt is.
        /// </summary>
        private IxdaLio.CycadDOM.ConnectionPointCollection designPoints;
        private IxdaLio.CycadDOM.ConnectionPointCollection controllerPoints;

        /// <summary>
        /// After a load this refers to the last data point read from the stream, not to the one the
        /// constructor made.
        /// </summary>
        private DataPoint datapt;
        private IxdaLio.CycadDOM.ConnectionPointCollection dataPoints;

        /// <summary>
        /// Drag handles for the two tags, created lazily by BuildControlPoints and matched by
        /// reference in the element point callbacks. Each offset is the tag location minus the
        /// bounding-box centre, and it is the offset that carries a tag through moves and resizes.
        /// </summary>
        private ControlPoint pTagControlPoint;
        private Point2D pTagControlPointOffset;
        private ControlPoint pStandbyTagControlPoint;
        private Point2D pStandbyTagControlPointOffset;

        /// <summary>
        /// Defaults to true. Field initializers run before any constructor body, so a stream too
        /// old to hold this flag leaves it true.
        /// </summary>
        private bool active = true;

        /// <summary>
        /// Written last in the archive, and read back only for streams newer than 1.0.0.1.
        /// </summary>
        private ReactionExtList reactionExtList = new ReactionExtList();
        /// <summary>
        /// Returned unchanged by the Reactions property, which carries the reaction editor
        /// attribute; nothing in this class reassigns it.
        /// </summary>
        private string reactions = "Reactions";

        private PowerAndUnit motorPower = new PowerAndUnit();
        private TemperatureAndUnit temperature = new TemperatureAndUnit();
        private PressureAndUnit pressure = new PressureAndUnit();

        /// <summary>
        /// New elements start as Isothermal. The value is written as a 16-bit number and shown by
        /// name in both energy balance entries of the XML report.
        /// </summary>
        private eEnergyBalance energyBalance = eEnergyBalance.Isothermal;

        private ValueAndPercentage gearboxEfficiency = new ValueAndPercentage();
        private EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit();
        private EnergyRateAndUnit heatLoss = new EnergyRateAndUnit();

        private TemperatureAndUnit heatTransferDeltaT = new TemperatureAndUnit();

        /// <summary>
        /// Starts as mild steel. It is written as a 16-bit number and reported by name in the
        /// equipment list row and the design criteria.
        /// </summary>
        private eVesselMaterialsOfConstruction materialsOfConstruction = eVesselMaterialsOfConstruction.MildSteel;

        private ArrayList componentsList = new ArrayList();


        //flow model parameters
        private EnergyLoss heatloss = new EnergyLoss();
        /// <summary>
        /// Together with the heatloss field above, this is written after the tag location and
        /// reported inside the XML energy balance list. The HeatLoss property uses heatloss, not
        /// the heatLoss rate field, whose name differs only in case.
        /// </summary>
        private Shaftwork shaftWork = new Shaftwork();

        /// <summary>
        /// The inlet and outlet join ConnectionPoints only in OnAddToDiagram, and only when that
        /// collection is still empty. The plug point handlers compare point names as strings and
        /// act specially only on "Charge In" and "Charge Out".
        /// </summary>
        private IxdaLio.CycadDOM.ConnectionPoint input1 = new IxdaLio.CycadDOM.ConnectionPoint( IxdaLio.CycadDOM.ConnectionPointType.In, IxdaLio.CycadDOM.ElementPointPositionType.MiddleLeft, "Inlet" );
        private IxdaLio.CycadDOM.ConnectionPoint output1 = new IxdaLio.CycadDOM.ConnectionPoint( IxdaLio.CycadDOM.ConnectionPointType.Out, IxdaLio.CycadDOM.ElementPointPositionType.MiddleRight, "Outlet" );
        private IxdaLio.CycadDOM.ConnectionPoint glandsealwater = new IxdaLio.CycadDOM.ConnectionPoint( IxdaLio.CycadDOM.ConnectionPointType.In, IxdaLio.CycadDOM.ElementPointPositionType.TopLeft, "Gland Seal Water" );
        /// <summary>
        /// designpt is placed both in designPoints and, once the element is on a diagram, in
        /// ConnectionPoints. Assigning DesignPoint later changes only this field, not those
        /// collections.
        /// </summary>
        private DesignPoint designpt = new DesignPoint( IxdaLio.CycadDOM.ConnectionPointType.In, IxdaLio.CycadDOM.ElementPointPositionType.TopCenter, "Design Point" );
        /// <summary>
        /// SerializeObjectInfo writes this controller point twice, once before the controller list
        /// and once after it.
        /// </summary>
        private ControllerPoint controllerPoint = new ControllerPoint( IxdaLio.CycadDOM.ConnectionPointType.In, IxdaLio.CycadDOM.ElementPointPositionType.BottomCenter, "Control Point" );

        /// <summary>
        /// Stays -1 until something assigns ProcessUnitID; that property raises no change events.
        /// </summary>
        private int processUnitID = -1;
        /// <summary>
        /// The ProcessType getter overwrites this with the type-derived name each time it runs. The
        /// XML report and the empty-type fallbacks read the field directly, so they see whatever
        /// was last stored.
        /// </summary>
        private string processType = "";
        private string equipmentTag = "";
        private string equipmentDescription = "";
        private string equipmentType = "";

        private eDesignMode designMode = eDesignMode.Design;

        /// <summary>
        /// Initial location only. OnAddToDiagram and OnSizePositionChanged both replace it with the
        /// box centre plus pTagControlPointOffset.
        /// </summary>
        private Point2D pTagControlPointLocation = new Point2D( 0.5, 0.5, MeasurementUnitType.Inches );

        /// <summary>
        /// The count of pieces of equipment the symbol stands for. It is saved and shown in the
        /// design criteria, and no bounds are applied to it.
        /// </summary>
        private int numberOf = 1;

        /// <summary>
        /// Drawn by RotateStandbyTag unless it is empty or a single space. Its location, unlike the
        /// equipment tag's, is stored untransformed, and the StandbyTagControlPoint getter applies
        /// the transform.
        /// </summary>
        private string standbyTag = "";
        private Point2D pStandbyTagControlPointLocation = new Point2D( 0.5, 0.5, MeasurementUnitType.Inches );

        /// <summary>
        /// Sets a 0.75 point outline and one design, one controller and one data point; the inlet,
        /// outlet and design points are added to the connection points when the element is placed
        /// on a diagram.
        /// </summary>
        public PumpStandby()
        {
            // line weight

            MeasurementUnit lw = new IxdaLio.CycadDOM.Measurement.MeasurementUnit( 0.75, MeasurementUnitType.Points );
            // The 0.75 point weight is set on the element's own style, which CloneInternals clones
            // along with the other settings.
            this.Style.OutlineProperties.Weight = new LineWeight( lw );




            //Design point
            designPoints = new IxdaLio.CycadDOM.ConnectionPointCollection( this );
            // The collections were just created, so each starts with exactly one point.
            if ( this.DesignPoints.Count == 0 )
            {
                designPoints.Add( designpt );
            }

            //Controller point
            controllerPoints = new IxdaLio.CycadDOM.ConnectionPointCollection( this );

            if ( this.ControllerPoints.Count == 0 )
            {
                controllerPoints.Add( controllerPoint );
            }

            //Data Point
            datapt = new DataPoint( IxdaLio.CycadDOM.ConnectionPointType.Out, IxdaLio.CycadDOM.ElementPointPositionType.MiddleLeft );

            // The data point made just above is an Out point at the middle left, the same position
            // the inlet uses. It is held only in this collection, not in ConnectionPoints.
            dataPoints = new IxdaLio.CycadDOM.ConnectionPointCollection( this );

            if ( this.Datapoints.Count == 0 )
            {
                dataPoints.Add( datapt );
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="archive">A DeserializationArchive instance.</param>
        [Description( "Constructor." )]
        protected PumpStandby( StructuredDeserializationArchive archive )
            : base( archive )
        {
        }

        /// <summary>
        /// Serializes the object info part for the element.
        /// </summary>
        /// <param name="archive">The archive to serialize to.</param>
        [Description( "Serializes the object info part for the element." )]
        protected override void SerializeObjectInfo( StructuredSerializationArchive archive )

        {
            // The base part is written first, which matches the base call at the start of
            // DeserializeObjectInfo.
            base.SerializeObjectInfo( archive );

            // Raise this version whenever a field is appended, and gate the new read in
            // DeserializeObjectInfo on it, so files saved earlier still load.
            archive.WriteVersion( 2, 0, 0, 1 );

            // The field order written here is the file format; DeserializeObjectInfo reads the
            // same sequence, so insert new fields only at the end.
            archive.WriteObject( temperature );
            archive.WriteObject( pressure );
            // Both enums are narrowed to 16 bits before they are written.
            archive.Write( ( Int16 ) ( energyBalance ) );
            archive.Write( ( Int16 ) ( designMode ) );

            archive.Write( processUnitID );

            archive.Write( equipmentTag );
            archive.Write( equipmentDescription );

            // The field is written rather than the ProcessType getter, so saving does not refresh
            // the name from the type.
            archive.Write( processType );

            archive.WriteObject( heatTransferDuty );

            archive.Write( ( Int16 ) ( materialsOfConstruction ) );


            // Only this one design point is written; the designPoints collection itself has no
            // entry in the stream.
            archive.WriteObject( designpt );

            // A null collection writes a count of 0 and no points, so the reader treats it the
            // same as an empty one.
            if ( dataPoints == null )
            {
                archive.Write( ( int ) 0 );
            }
            else
            {
                archive.Write( dataPoints.Count );
                // Every entry is cast to DataPoint, so the collection must hold only data points
                // or the save throws.
                for ( int i = 0; i < dataPoints.Count; i++ )
                {
                    archive.WriteObject( ( DataPoint ) dataPoints[ i ] );
                }
            }

            // The reader consumes this slot straight after the data points, before it reads the
            // controller count.
            archive.WriteObject( controllerPoint );

            if ( controllerPoints == null )
            {
                archive.Write( ( int ) 0 );
            }
            else
            {
                // Entries are cast to ControllerPoint here, just as data points are cast above.
                archive.Write( controllerPoints.Count );
                for ( int i = 0; i < controllerPoints.Count; i++ )
                {
                    archive.WriteObject( ( ControllerPoint ) controllerPoints[ i ] );
                }
            }

            // DeserializeObjectInfo finally assigns this second copy of the controller point to
            // controllerPoint.
            archive.WriteObject( controllerPoint );

            // Only the location is stored. The reader rebuilds the offset from it and the box
            // centre.
            DomSerializationHelper.WritePoint2D( archive, pTagControlPointLocation );

            archive.WriteObject( heatloss );
            archive.WriteObject( shaftWork );
            archive.Write( numberOf );
            archive.Write( equipmentType );

            // The standby tag and its location are read without a version check, so every stream
            // must hold them.
            archive.Write( standbyTag );
            DomSerializationHelper.WritePoint2D( archive, pStandbyTagControlPointLocation );

            archive.Write( active );

            archive.WriteObject( reactionExtList );
        }

        /// <summary>
        /// Deserializes the object info part for the element.
        /// </summary>
        /// <param name="archive">The archive to deserialize from.</param>
        [Description( "Deserializes the object info part for the element." )]
        protected override void DeserializeObjectInfo( StructuredDeserializationArchive archive )
        {
            // The base part has to be read first, because it was written first.
            base.DeserializeObjectInfo( archive );

            // The reads below must follow the exact order of SerializeObjectInfo; the returned
            // stream version decides which trailing fields are present.
            int streamVersion = archive.ReadVersion( 2, 0, 0, 1 );

            // Each ReadObject result is cast with as, so an object of another type leaves the
            // field null rather than throwing.
            temperature = archive.ReadObject() as TemperatureAndUnit;
            pressure = archive.ReadObject() as PressureAndUnit;

            // Enum values are read as 32-bit integers and narrowed through short before the cast.
            energyBalance = ( eEnergyBalance ) ( short ) archive.ReadInt32();
            designMode = ( eDesignMode ) ( int ) ( ( short ) archive.ReadInt32() );

            processUnitID = archive.ReadInt32();

            equipmentTag = archive.ReadString();
            equipmentDescription = archive.ReadString();

            processType = archive.ReadString();

            heatTransferDuty = archive.ReadObject() as EnergyRateAndUnit;

            materialsOfConstruction = ( eVesselMaterialsOfConstruction ) ( short ) archive.ReadInt32();


            // Only the field changes here; no connection point collection receives the new design
            // point.
            designpt = archive.ReadObject() as DesignPoint;

            int length = 0;

            // The count the writer stored, which is 0 when its collection was null.
            length = archive.ReadInt32();

            // The collection is created only when the stream holds at least one data point; a
            // count of zero leaves a null collection as it is and reads nothing in the loop.
            if ( dataPoints == null && length > 0 )
            {
                // On a load through the archive constructor, both point collections start null,
                // because only the parameterless constructor creates them.
                dataPoints = new IxdaLio.CycadDOM.ConnectionPointCollection( this );
            }
            if ( dataPoints != null )
            {
                // Points are appended in stream order, and datapt ends as the last one read.
                for ( int i = 0; i < length; i++ )
                {
                    datapt = archive.ReadObject() as DataPoint;
                    if ( dataPoints != null )
                    {
                        dataPoints.Add( datapt );
                    }
                }
            }
            // The slot after the data points holds the controller point, so the data point
            // read last in the loop above is kept.
            datapt = archive.ReadObject() as DataPoint ?? datapt;

            length = 0;
            // The controller count follows the first controller point slot in the stream.
            length = archive.ReadInt32();

            // As with data points, a collection is made only for a positive count, so a zero count
            // reads no controller points.
            if ( controllerPoints == null && length > 0 )
            {
                controllerPoints = new IxdaLio.CycadDOM.ConnectionPointCollection( this );
            }
            if ( controllerPoints != null )
            {
                for ( int i = 0; i < length; i++ )
                {
                    controllerPoint = archive.ReadObject() as ControllerPoint;
                    if ( controllerPoints != null )
                    {
                        controllerPoints.Add( controllerPoint );
                    }
                }
            }
            // This reads the copy written after the controller list, and it replaces the last
            // point the loop assigned.
            controllerPoint = archive.ReadObject() as ControllerPoint;


            // For example, a tag read at (3, 4) inches on a box whose centre is (2, 2.5) gets the
            // offset (1, 1.5).
            this.pTagControlPointLocation = DomSerializationHelper.ReadPoint2D( archive );
            // The tags' offsets are not written: they are taken back from the places read, from the
            // centre OnSizePositionChanged places the tags from.
            this.pTagControlPointOffset = new Point2D( this.pTagControlPointLocation - BoundingRectangle.Center );

            heatloss = archive.ReadObject() as EnergyLoss;
            shaftWork = archive.ReadObject() as Shaftwork;
            numberOf = archive.ReadInt32();
            equipmentType = archive.ReadString();

            standbyTag = archive.ReadString();

            this.pStandbyTagControlPointLocation = DomSerializationHelper.ReadPoint2D( archive );
            this.pStandbyTagControlPointOffset = new Point2D( this.pStandbyTagControlPointLocation - BoundingRectangle.Center );

            if ( streamVersion > DottedVersion.BuildVersion( 1, 0, 0, 0 ) )
            {
                active = archive.ReadBoolean();
            }

            if ( streamVersion > DottedVersion.BuildVersion( 1, 0, 0, 1 ) )
            {
                reactionExtList = archive.ReadObject() as ReactionExtList;
            }
        }

        /// <summary>
        /// Copies this element's settings onto a shallow copy after the base cloning. Fields not
        /// assigned below stay as the base cloning left them.
        /// </summary>
        protected override void CloneInternals( BaseObject shallowCopy, bool resetNontransferableData )
        {
            // resetNontransferableData is only passed on to the base class; the copying below does
            // not depend on it.
            base.CloneInternals( shallowCopy, resetNontransferableData );

            // Only another PumpStandby receives the copied settings; the operating conditions,
            // heat loss and style are cloned so the copy can be edited separately.
            if ( !( shallowCopy is PumpStandby ) )
                return;

            ( shallowCopy as PumpStandby ).Temperature = ( TemperatureAndUnit ) this.Temperature.Clone();
            ( shallowCopy as PumpStandby ).Pressure = ( PressureAndUnit ) this.Pressure.Clone();
            ( shallowCopy as PumpStandby ).EnergyBalance = this.energyBalance;
            ( shallowCopy as PumpStandby ).designMode = this.designMode;

            ( shallowCopy as PumpStandby ).equipmentTag = this.equipmentTag;
            ( shallowCopy as PumpStandby ).equipmentDescription = this.equipmentDescription;
            ( shallowCopy as PumpStandby ).ProcessType = this.processType;
            ( shallowCopy as PumpStandby ).heatTransferDuty = ( EnergyRateAndUnit ) this.heatTransferDuty.Clone();
            ( shallowCopy as PumpStandby ).Style = ( Style ) this.Style.Clone();

            ( shallowCopy as PumpStandby ).EquipmentType = this.equipmentType;
            ( shallowCopy as PumpStandby ).HeatLoss = ( EnergyLoss ) this.heatloss.Clone();
            ( shallowCopy as PumpStandby ).pTagControlPointLocation = this.pTagControlPointLocation;
            ( shallowCopy as PumpStandby ).pTagControlPointOffset = this.pTagControlPointOffset;
            ( shallowCopy as PumpStandby ).standbyTag = this.standbyTag;
            ( shallowCopy as PumpStandby ).pStandbyTagControlPointLocation = this.pStandbyTagControlPointLocation;
            ( shallowCopy as PumpStandby ).pStandbyTagControlPointOffset = this.pStandbyTagControlPointOffset;
        }


        #endregion

        #region element overrides

        /// <summary>
        /// Both the friendly type name and the description are fixed strings, hidden from the
        /// property grid.
        /// </summary>
        [Browsable( false )]
        public override string FriendlyTypeName
        {
            get
            {
                return "PumpStandby";
            }
        }

        [Browsable( false )]
        public override string Description
        {
            get
            {
                return "PumpStandby";
            }
        }

        /// <summary>
        /// Text, Visible, Style, Size, Opacity and PinPoint each hide the base member with new in
        /// order to add grid attributes. Each setter raises the changing event, assigns, calls
        /// Invalidate and raises the changed event, but only when the value differs. A call made
        /// through a base-class reference goes straight to the base member and skips these events.
        /// </summary>
        [Category( "Appearance" )]
        [Description( "Text description that is drawn when the unit is drawn as a block." )]
        [Hookable( true )]
        [Recordable( true )]
        [InvalidateOnChanged( true )]
        [MergableProperty( false )]
        [CycadElement]
        public new string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                if ( base.Text != value )
                {
                    RaisePropertyChangingEvent( "Text", false );
                    base.Text = value;
                    this.Invalidate();
                    RaisePropertyChangedEvent( "Text", false );
                }
            }
        }

        [Category( "Appearance" )]
        [Description( "Draw the unit as a block. Used when the drawing type is a Block Flow Diagram" )]
        [CycadElement]
        public bool DrawAsBlock
        {
            get
            {
                return drawAsBlock;
            }
            set
            {
                if ( drawAsBlock != value )
                {
                    RaisePropertyChangingEvent( "DrawAsBlock" );
                    drawAsBlock = value;
                    this.Invalidate();
                    RaisePropertyChangedEvent( "DrawAsBlock" );
                }
            }
        }


        [Category( "Appearance" )]
        [Description( "Visibility" )]
        [Hookable( true )]
        [Recordable( true )]
        [InvalidateOnChanged( true )]
        [MergableProperty( false )]
        [CycadElement]
        public new bool Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                if ( base.Visible != value )
                {
                    RaisePropertyChangingEvent( "Visible", false );
                    base.Visible = value;
                    this.Invalidate();
                    RaisePropertyChangedEvent( "Visible", false );
                }
            }
        }

        /// <summary>
        /// The comparison goes through this property's getter, so it compares the value with
        /// base.Style.
        /// </summary>
        [Category( "Appearance" )]
        [Description( "Style" )]
        [CycadElement]
        public new Style Style
        {
            get
            {
                return base.Style;
            }
            set
            {
                if ( Style != value )
                {
                    RaisePropertyChangingEvent( "Style", true );
                    base.Style = value;
                    this.Invalidate();
                    RaisePropertyChangedEvent( "Style", true );
                }
            }
        }

        /// <summary>
        /// Read-only: layer membership is changed through the returned collection, not by assigning
        /// a new one.
        /// </summary>
        [Category( "Appearance" )]
        [Description( "Set the layer to which this drawing element belongs." )]
        [CycadElement]
        public new ElementLayerCollection Layers
        {
            get
            {
                return base.Layers;
            }
        }

        [Category( "Appearance" )]
        [Description( "Size" )]
        [CycadElement]
        public new Size2D Size
        {
            get
            {
                return base.Size;
            }
            set
            {
                if ( base.Size != value )
                {
                    RaisePropertyChangingEvent( "Size", false );
                    base.Size = value;
                    this.Invalidate();
                    RaisePropertyChangedEvent( "Size", false );
                }
            }
        }

        [Category( "Appearance" )]
        [Description( "Opacity" )]
        [CycadElement]
        public new float Opacity
        {
            get
            {
                return base.Opacity;
            }
            set
            {
                if ( base.Opacity != value )
                {
                    RaisePropertyChangingEvent( "Opacity", false );
                    base.Opacity = value;
                    this.Invalidate();
                    RaisePropertyChangedEvent( "Opacity", false );
                }
            }
        }

        [Category( "Appearance" )]
        [Description( "Pinpoint" )]
        [CycadElement]
        public new ElementPinPoint PinPoint
        {
            get
            {
                return base.PinPoint;
            }
            set
            {
                if ( base.PinPoint != value )
                {
                    RaisePropertyChangingEvent( "Pinpoint", false );
                    base.PinPoint = value;
                    this.Invalidate();
                    RaisePropertyChangedEvent( "Pinpoint", false );
                }
            }
        }

        /// <summary>
        /// Get-only. OnAddToDiagram fills it with the inlet, outlet and design point when it is
        /// empty.
        /// </summary>
        [CycadElement]
        [Description( "Sets the values for the Connection Points." )]
        [Category( "Process Unit" )]
        // invalidate is required for the dialog to reflect changes in sub objects.
        [InvalidateOnChanged( true )]
        public new IxdaLio.CycadDOM.ConnectionPointCollection ConnectionPoints
        {
            get
            {
                return base.ConnectionPoints;
            }
        }

        /// <summary>
        /// No range check is applied, so a zero or negative count is stored, saved and shown in the
        /// design criteria as entered. No Invalidate is called, since neither drawing method reads
        /// this number.
        /// </summary>
        [CycadElement]
        [Category( "Process Unit" )]
        [Description( "The number of pieces of equipment that is represented by this symbol." )]
        public int NumberOf
        {
            get
            {
                return numberOf;
            }
            set
            {
                // The events are raised even when the value does not change.
                RaisePropertyChangingEvent( "NumberOf", false );
                numberOf = value;
                RaisePropertyChangedEvent( "NumberOf", false );
            }
        }

        #endregion




        #region design, controller and data points

        //design, controller and data points

        [Browsable( false )]
        public DesignPoint DesignPoint
        {
            get
            {
                return designpt;
            }
            // The setter only swaps the field. designPoints and ConnectionPoints keep the previous
            // object, and no change events are raised.
            set
            {
                if ( designpt != value )
                {
                    designpt = value;
                }
            }
        }

        /// <summary>
        /// The setter replaces the whole collection, null included, and raises no events.
        /// </summary>
        [Category( "Process Unit" )]
        public IxdaLio.CycadDOM.ConnectionPointCollection DesignPoints
        {
            get
            {
                return designPoints;
            }
            set
            {
                if ( designPoints != value )
                {
                    designPoints = value;
                }
            }
        }

        /// <summary>
        /// A null collection set here is saved as a count of 0 by SerializeObjectInfo.
        /// </summary>
        [Category( "Process Unit" )]
        public IxdaLio.CycadDOM.ConnectionPointCollection ControllerPoints
        {
            get
            {
                return controllerPoints;
            }
            set
            {
                if ( controllerPoints != value )
                {
                    controllerPoints = value;
                }
            }
        }

        [Browsable( false )]
        public ControllerPoint ControllerPoint
        {
            get
            {
                return controllerPoint;
            }
            // As with DesignPoint, only the field changes, and the point already in
            // ControllerPoints stays there.
            set
            {
                if ( controllerPoint != value )
                {
                    controllerPoint = value;
                }
            }
        }

        /// <summary>
        /// A null value is saved as a count of 0. It stays null after a reload, because the reader
        /// creates the collection only for a positive count.
        /// </summary>
        [Category( "Process Unit" )]
        public IxdaLio.CycadDOM.ConnectionPointCollection Datapoints
        {
            get
            {
                return dataPoints;
            }
            set
            {
                if ( dataPoints != value )
                {
                    dataPoints = value;
                }
            }
        }

        [Browsable( false )]
        public DataPoint Datapoint
        {
            get
            {
                return datapt;
            }
            // Only the field changes. After a reload it is set to the last data point read from
            // the stream.
            set
            {
                if ( datapt != value )
                {
                    datapt = value;
                }
            }
        }

        #endregion
        /// <summary>
        /// HeatLoss and ShaftWork raise events only when a different object is assigned; changes
        /// made inside the current object raise none here.
        /// </summary>
        [Category( "EnergyBalance" )]
        [CycadElement]
        public EnergyLoss HeatLoss
        {
            get
            {
                return heatloss;
            }
            set
            {
                if ( heatloss != value )
                {
                    RaisePropertyChangingEvent( "HeatLoss" );
                    heatloss = value;
                    RaisePropertyChangedEvent( "HeatLoss" );
                }
            }
        }

        [Category( "EnergyBalance" )]
        [CycadElement]
        [Description( "Sets the amount or returns the calculated amount of done by or to the unit by a rotating shaft (stirring)." )]
        public Shaftwork ShaftWork
        {
            get
            {
                return shaftWork;
            }
            set
            {
                if ( shaftWork != value )
                {
                    RaisePropertyChangingEvent( "ShaftWork" );
                    shaftWork = value;
                    RaisePropertyChangedEvent( "ShaftWork" );
                }
            }
        }

        /// <summary>
        /// A plain get and set with no events; the list is neither saved nor copied by
        /// CloneInternals.
        /// </summary>
        [Category( "Process Unit" )]
        [Browsable( false )]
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

        [Description( "Set whether the unit is to be calculated." )]
        [CycadElement]
        [Category( "Calculation" )]
        public bool Active
        {
            get
            {
                return active;
            }
            set
            {
                if ( active != value )
                {
                    RaisePropertyChangingEvent( "Active" );
                    active = value;
                    RaisePropertyChangedEvent( "Active" );
                }
            }
        }

        /// <summary>
        /// Get-only, and it always returns the fixed field value; the attribute attaches
        /// UIReactionEventEditor to it in the property grid.
        /// </summary>
        [Editor( typeof( UIReactionEventEditor ), typeof( UITypeEditor ) )]
        public string Reactions
        {
            get
            {
                return reactions;
            }
        }

        /// <summary>
        /// The setter accepts null. XmlProcessUnit and ProcessDesignCriteria call methods on this
        /// list without a null check, so a list must be set before either report is written.
        /// </summary>
        [Browsable( false )]
        public ReactionExtList ReactionList
        {
            get
            {
                if ( reactionExtList != null )
                {
                    return reactionExtList;
                }
                return null;
            }
            set
            {
                if ( reactionExtList != value )
                {
                    RaisePropertyChangingEvent( "ReactionList", true );
                    reactionExtList = value;
                    RaisePropertyChangedEvent( "ReactionList", true );
                }
            }
        }

        #region EquipmentCaption

        /// <summary>
        /// ReadOnly affects only the property grid: code can still assign the value, and the setter
        /// raises no events.
        /// </summary>
        [Category( "Process Unit" )]
        [ReadOnly( true )]
        [Description( "The ProcessUnitID value, which is set automatically" )]
        [CycadElement]
        public int ProcessUnitID
        {
            get
            {
                return processUnitID;
            }
            set
            {
                if ( processUnitID != value )
                {
                    processUnitID = value;
                }
            }
        }

        [Category( "Process Unit" ),
        Description( "Gets or sets the Process Type." ),
        CycadElement]
        public string ProcessType
        {
            get
            {
                // Reading this property also overwrites the stored process type with the name
                // taken from the type.
                string ss = this.ToString();
                string[] sa = new string[ 2 ] { "", "" };

                // The type name is split on '.' and the second segment is used, so
                // "DorvoTec.PumpStandby" gives "PumpStandby"; a name without a dot
                // would leave no second segment to index.
                sa = ss.Split( '.' );

                processType = sa[ 1 ];
                return processType;
            }
            // A value set here lasts only until the getter runs again, because the getter
            // overwrites the field.
            set
            {
                if ( processType != value )
                {
                    processType = value;
                }
            }
        }

        /// <summary>
        /// The tag setters call Invalidate but raise no property change events. DrawText skips a
        /// tag that is empty or a single space.
        /// </summary>
        [Category( "Process Unit" )]
        [Description( "The equipment number or tag." )]
        [CycadElement]
        [Editor( typeof( MultilineTextEditor ), typeof( UITypeEditor ) )]
        public string EquipmentTag
        {
            get
            {
                return equipmentTag;
            }

            set
            {
                if ( equipmentTag != value )
                {
                    equipmentTag = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Same pattern as EquipmentTag; RotateStandbyTag draws this text centred on
        /// StandbyTagControlPoint.
        /// </summary>
        [Category( "Process Unit" )]
        [Description( "A description of the standby pump." )]
        [CycadElement]
        [Editor( typeof( MultilineTextEditor ), typeof( UITypeEditor ) )]
        public string StandbyTag
        {
            get
            {
                return standbyTag;
            }

            set
            {
                if ( standbyTag != value )
                {
                    standbyTag = value;
                    this.Invalidate();
                }
            }
        }

        [Category( "Process Unit" )]
        [Description( "A description of the equipment." )]
        [CycadElement]
        [Editor( typeof( MultilineTextEditor ), typeof( UITypeEditor ) )]
        public string EquipmentDescription
        {
            get
            {
                return equipmentDescription;
            }

            set
            {
                if ( equipmentDescription != value )
                {
                    equipmentDescription = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// An empty value is replaced by the stored process type the first time EquipmentList or
        /// ProcessDesignCriteria runs, and the replacement is kept.
        /// </summary>
        [Category( "Process Unit" )]
        [Description( "The type, model or additional name of the equipment." )]
        [CycadElement]
        [Editor( typeof( MultilineTextEditor ), typeof( UITypeEditor ) )]
        public string EquipmentType
        {
            get
            {
                return equipmentType;
            }

            set
            {
                if ( equipmentType != value )
                {
                    equipmentType = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// The location is returned and stored as is, with no transform, unlike
        /// StandbyTagControlPoint. The setter wraps the change in size-and-position events as well
        /// as property events.
        /// </summary>
        [ReadOnly( true )]
        [Category( "Process Unit" )]
        [Description( "Position of the TagControlPoint" )]
        public Point2D EquipmentTagControlPoint
        {
            get
            {
                return pTagControlPointLocation;
            }
            set
            {
                Point2D v = value;

                if ( pTagControlPointLocation != v )
                {
                    RaisePropertyChangingEvent( "pTagControlPoint" );
                    RaiseSizePositionChangingEvent();
                    pTagControlPointLocation = v;
                    RaiseSizePositionChangedEvent();
                    RaisePropertyChangedEvent( "pTagControlPoint" );
                }
            }
        }

        [ReadOnly( true )]
        [Category( "Process Unit" )]
        [Description( "Position of the TagControlPoint" )]
        public Point2D StandbyTagControlPoint
        {
            // The standby tag location is stored untransformed; the getter applies the element
            // transform and the setter inverts it.
            get
            {
                return GetTransformedPoint( pStandbyTagControlPointLocation );


            }
            set
            {
                Point2D v = GetInvertedPoint( value );

                if ( pStandbyTagControlPointLocation != v )
                {
                    RaisePropertyChangingEvent( "pStandbyTagControlPoint" );
                    RaiseSizePositionChangingEvent();
                    pStandbyTagControlPointLocation = v;
                    RaiseSizePositionChangedEvent();
                    RaisePropertyChangedEvent( "pStandbyTagControlPoint" );
                }
            }
        }

        /// <summary>
        /// The tag handles are made once and kept; the yellow one moves the equipment tag and the
        /// smaller green one moves the standby tag.
        /// </summary>
        protected override ControlPointCollection BuildControlPoints()
        {
            // The base handles come first, then the equipment tag handle, then the standby tag
            // handle.
            ControlPointCollection cps = base.BuildControlPoints();

            // Each handle is created once and reused, because the callbacks below identify handles
            // by reference.
            if ( pTagControlPoint == null )
            {
                pTagControlPoint = new ControlPoint( ElementPointPositionType.Absolute, Point2DExtended.Empty );
                pTagControlPoint.FillColor = Color.Yellow;

            }
            cps.Add( pTagControlPoint );

            if ( pStandbyTagControlPoint == null )
            {
                pStandbyTagControlPoint = new ControlPoint( ElementPointPositionType.Absolute, Point2DExtended.Empty );
                pStandbyTagControlPoint.FillColor = Color.Green;
                pStandbyTagControlPoint.ShapeSize = ElementPointShapeSize.Small;

            }
            cps.Add( pStandbyTagControlPoint );

            return cps;
        }

        /// <summary>
        /// Both tag handles are claimed here; every other point is left to the base class.
        /// </summary>
        public override bool GetElementPointCallbackSupported( ElementPoint elementPoint )
        {
            if ( elementPoint == pTagControlPoint )
                return true;

            if ( elementPoint == pStandbyTagControlPoint )
                return true;

            return base.GetElementPointCallbackSupported( elementPoint );
        }

        /// <summary>
        /// Both tag handles report the stored tag location instead of a position derived from the
        /// bounding box.
        /// </summary>
        public override Point2D GetElementPointLocationCallback( ElementPoint elementPoint )
        {
            if ( elementPoint == pTagControlPoint )
                return pTagControlPointLocation;

            if ( elementPoint == pStandbyTagControlPoint )
                return pStandbyTagControlPointLocation;

            return base.GetElementPointLocationCallback( elementPoint );
        }

        /// <summary>
        /// Every handle may be moved by any offset; no limit is applied.
        /// </summary>
        public override bool CanMoveElementPointCallback( ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset )
        {
            return true;
        }
        /// <summary>
        /// The equipment tag is moved in stored coordinates. The standby tag starts from the
        /// transformed value its property returns and is set back through that property, which
        /// inverts the transform.
        /// </summary>
        public override void MoveElementPointCallback( ElementPoint elementPoint, Size2D offset )
        {
            if ( elementPoint == pTagControlPoint )
            {
                // For example, a tag at (3, 5) moved by (0.5, -1) lands at (3.5, 4); with the box
                // centre at (2, 3), the stored offset becomes (1.5, 1).
                Point2D tagpt = EquipmentTagControlPoint;
                tagpt.Offset( offset );

                // The offset from the centre is stored so OnSizePositionChanged can put the tag
                // back in the same place relative to the symbol.
                pTagControlPointOffset.X = tagpt.X - BoundingRectangle.Center.X;
                pTagControlPointOffset.Y = tagpt.Y - BoundingRectangle.Center.Y;

                // The property setter compares the new point with the stored one before raising
                // its events.
                EquipmentTagControlPoint = tagpt;
            }

            if ( elementPoint == pStandbyTagControlPoint )
            {
                Point2D tagpt = StandbyTagControlPoint;
                tagpt.Offset( offset );

                // The offset is stored before the property is set, because the property setter
                // raises size and position events that read it.
                pStandbyTagControlPointOffset.X = tagpt.X - BoundingRectangle.Center.X;
                pStandbyTagControlPointOffset.Y = tagpt.Y - BoundingRectangle.Center.Y;

                StandbyTagControlPoint = tagpt;
            }
        }

        /// <summary>
        /// Places the equipment tag when the element is added; the standby tag location is not set
        /// here.
        /// </summary>
        protected override void OnAddToDiagram( Document document )
        {
            base.OnAddToDiagram( document );

            // Connection points are added only when the list is empty, so an element that already
            // has them, for example after loading, does not get duplicates.
            if ( ConnectionPoints.Count == 0 )
            {
                ConnectionPoints.Add( input1 );
                ConnectionPoints.Add( output1 );
                ConnectionPoints.Add( designpt );
            }

            Point2D pos = BoundingRectangle.Center;
            // A tag not yet placed goes below the symbol by three quarters of its height; for a 2
            // inch tall symbol that moves the tag 1.5 inches from the centre. A placed tag keeps
            // its offset.
            if (pTagControlPointOffset == new Point2D())
                pTagControlPointOffset.Y = BoundingRectangle.Height / 2 * 1.5;
            pos.Offset( pTagControlPointOffset );
            pTagControlPointLocation = pos;

            PositionConnectionPoints();
        }

        protected override void OnSizePositionChanged( EventArgs e )
        {
            base.OnSizePositionChanged( e );

            // A size still in pixels (not sized yet) has no meaning for this symbol, so it is replaced by a
            // fixed 1.5 by 2 inch box before the tag positions are worked out.
            if ( Size.GetUnitType() == MeasurementUnitType.Pixel )
            {
                // Assigning Size goes through this class's Size setter, so the replacement raises
                // property events and calls Invalidate from inside this handler.
                Size = new Size2D( new MeasurementUnit( 1.5, MeasurementUnitType.Inches ), new MeasurementUnit( 2, MeasurementUnitType.Inches ) );
            }

            //tag
            Point2D posTag = new Point2D( BoundingRectangle.Center.X, BoundingRectangle.Center.Y );
            // Each tag is rebuilt as the centre plus its stored offset, so moving or resizing the
            // symbol carries the tags with it; a centre of (4, 6) and an offset of (0, 1.5) put
            // the tag at (4, 7.5).
            posTag.X = posTag.X + pTagControlPointOffset.X;
            posTag.Y = posTag.Y + pTagControlPointOffset.Y;
            pTagControlPointLocation = posTag;

            //standby tag
            Point2D posStandbyTag = new Point2D( BoundingRectangle.Center.X, BoundingRectangle.Center.Y );
            // The standby tag gets the same centre-plus-offset treatment. Its stored location is
            // untransformed, and StandbyTagControlPoint applies the transform when it is read.
            posStandbyTag.X = posStandbyTag.X + pStandbyTagControlPointOffset.X;
            posStandbyTag.Y = posStandbyTag.Y + pStandbyTagControlPointOffset.Y;
            pStandbyTagControlPointLocation = posStandbyTag;
        }

        void PositionConnectionPoints()
        {
        }
        #endregion

        #region model parameters

        /// <summary>
        /// DesignMode and the model parameters below are all saved. DesignMode raises no change
        /// events, while the other properties in this region do.
        /// </summary>
        [Category( "Calculation" )]
        [Description( "Sets the calculation mode." )]
        public eDesignMode DesignMode
        {
            get
            {
                return designMode;
            }
            set
            {
                if ( designMode != value )
                {
                    designMode = value;
                }
            }
        }

        [Category( "Vessel" )]
        [Description( "PumpStandby vessel materials of construction" )]
        [Hookable( true )]
        [Recordable( true )]
        [InvalidateOnChanged( true )]
        [CycadElement]
        public eVesselMaterialsOfConstruction MaterialsOfConstruction
        {
            get
            {
                return materialsOfConstruction;
            }
            set
            {
                if ( materialsOfConstruction != value )
                {
                    RaisePropertyChangingEvent( "MaterialsOfConstruction", true );
                    materialsOfConstruction = value;
                    RaisePropertyChangedEvent( "MaterialsOfConstruction", true );
                }
            }
        }

        /// <summary>
        /// CloneInternals clones Temperature and Pressure into each copy. Their value and unit
        /// strings go to the XML report, the equipment list and the design criteria.
        /// </summary>
        [Category( "Operating Conditions" )]
        [Description( "PumpStandby Temperature" )]
        [Hookable( true )]
        [Recordable( true )]
        [InvalidateOnChanged( true )]
        [CycadElement]
        public TemperatureAndUnit Temperature
        {
            get
            {
                return temperature;
            }
            set
            {
                if ( temperature != value )
                {
                    RaisePropertyChangingEvent( "Temperature", true );
                    temperature = value;
                    RaisePropertyChangedEvent( "Temperature", true );
                }
            }
        }

        [Category( "Operating Conditions" )]
        [Description( "PumpStandby Pressure" )]
        [Hookable( true )]
        [Recordable( true )]
        [InvalidateOnChanged( true )]
        [CycadElement]
        public PressureAndUnit Pressure
        {
            get
            {
                return pressure;
            }
            set
            {
                if ( pressure != value )
                {
                    RaisePropertyChangingEvent( "Pressure", true );
                    pressure = value;
                    RaisePropertyChangedEvent( "Pressure", true );
                }
            }
        }

        [Category( "EnergyBalance" )]
        [CycadElement]
        public eEnergyBalance EnergyBalance
        {
            get
            {
                return energyBalance;
            }
            set
            {
                if ( energyBalance != value )
                {
                    RaisePropertyChangingEvent( "EnergyBalance" );
                    energyBalance = value;
                    RaisePropertyChangedEvent( "EnergyBalance" );
                }
            }
        }




        /// <summary>
        /// Heat duty is reported in the XML energy balance list and in the last cell of the
        /// equipment list row.
        /// </summary>
        [Category( "EnergyBalance" )]
        [CycadElement]
        public EnergyRateAndUnit HeatTransferDuty
        {
            get
            {
                return heatTransferDuty;
            }
            set
            {
                if ( heatTransferDuty != value )
                {
                    RaisePropertyChangingEvent( "HeatTransferDuty" );
                    heatTransferDuty = value;
                    RaisePropertyChangedEvent( "HeatTransferDuty" );
                }
            }
        }
        #endregion

        #region drawing
        /// <summary>
        /// Draws in this order: the two filled triangle bases, the two filled circles over them,
        /// then the thin piping lines and the four filled arrowheads. Every size is a fraction of
        /// the bounding box except the arrowheads.
        /// </summary>
        protected override void DrawShape( IRenderEngine engine )
        {
            MeasurementUnit cylinderHt;
            cylinderHt = new MeasurementUnit();
            // The drawing is laid out on a grid of twelfths of the height and sixths of the width;
            // a 1.5 by 2 inch box gives a radius of 0.25 inch and a unit height of about 0.167
            // inch.
            cylinderHt = BoundingRectangle.Height / 12;

            MeasurementUnit r;
            r = new MeasurementUnit();
            // r is a sixth of the width and sets both dimensions of each circle, so the circles
            // stay round whatever the box height; only their vertical spacing follows the height.
            r = BoundingRectangle.Width / 6;

            Point2D ptLt;
            ptLt = new Point2D();
            // Only the top corners are needed. The left X anchors the inlet header, the right X
            // anchors the discharge header, and the top Y places the first circle.
            ptLt.Y = BoundingRectangle.Top;
            ptLt.X = BoundingRectangle.Left;

            Point2D ptRt;
            ptRt = new Point2D();
            ptRt.Y = BoundingRectangle.Top;
            ptRt.X = BoundingRectangle.Right;

            // Both circles are 2r across and start 2r in from the left; the second sits 8 height
            // units lower, so in a 2 inch box it starts about 1.33 inches below the top.
            Rectangle2D for1 = new Rectangle2D( ptLt.X + 2 * r, ptLt.Y, 2 * r, 2 * r );
            Rectangle2D for2 = new Rectangle2D( ptLt.X + 2 * r, ptLt.Y + 8 * cylinderHt, 2 * r, 2 * r );

            Point2D p1;
            p1 = new Point2D();

            Point2D p2;
            p2 = new Point2D();

            // Each pump base is a triangle from the top of its circle down to one height unit
            // below the circle, spanning the circle's width.
            p1.X = for1.Center.X;
            // The first apex is the box top, which is also the top of the first circle.
            p1.Y = ptLt.Y;

            p2.X = for1.Left;
            // In a 1.5 by 2 inch box, the base runs from 0.5 to 1.0 inch across, about 0.67 inch
            // below the top.
            p2.Y = for1.Bottom + cylinderHt;

            Line ln1 = new Line( p1, p2 );

            p1.X = for1.Left;
            p1.Y = for1.Bottom + cylinderHt;

            p2.X = for1.Right;
            p2.Y = for1.Bottom + cylinderHt;

            Line ln2 = new Line( p1, p2 );

            p1.X = for1.Right;
            p1.Y = for1.Bottom + cylinderHt;

            p2.X = for1.Center.X;
            p2.Y = ptLt.Y;

            Line ln3 = new Line( p1, p2 );

            Polyspline polylines = new Polyspline();
            polylines.AddToTail( ln1 );
            polylines.AddToTail( ln2 );
            polylines.AddToTail( ln3 );

            // The triangles are filled before the circles so the circles are drawn over them.
            Rendering.FillGeometryPrimitive( engine, polylines );
            Rendering.DrawGeometryPrimitive( engine, polylines );

            // The second triangle repeats the first, with its apex at the second circle's top.
            p1.X = for2.Center.X;
            p1.Y = for2.Top;

            p2.X = for2.Left;
            p2.Y = for2.Bottom + cylinderHt;

            Line ln1a = new Line( p1, p2 );

            p1.X = for2.Left;
            p1.Y = for2.Bottom + cylinderHt;

            p2.X = for2.Right;
            p2.Y = for2.Bottom + cylinderHt;

            Line ln2a = new Line( p1, p2 );

            p1.X = for2.Right;
            p1.Y = for2.Bottom + cylinderHt;

            p2.X = for2.Center.X;
            p2.Y = for2.Top;

            Line ln3a = new Line( p1, p2 );

            Polyspline polylines1 = new Polyspline();
            polylines1.AddToTail( ln1a );
            polylines1.AddToTail( ln2a );
            polylines1.AddToTail( ln3a );

            Rendering.FillGeometryPrimitive( engine, polylines1 );
            Rendering.DrawGeometryPrimitive( engine, polylines1 );

            Polyspline polylines2a = new Polyspline();
            // A full 0 to 360 degree arc over the square box traces the circle.
            Arc a1 = new Arc( for1, 0, 360 );
            polylines2a.AddToTail( a1 );

            Rendering.FillGeometryPrimitive( engine, polylines2a );
            Rendering.DrawGeometryPrimitive( engine, polylines2a );

            Polyspline polylines2 = new Polyspline();
            Arc a2 = new Arc( for2, 0, 360 );
            polylines2.AddToTail( a2 );

            Rendering.FillGeometryPrimitive( engine, polylines2 );
            Rendering.DrawGeometryPrimitive( engine, polylines2 );

            // Piping lines use a thinner 0.45 point pen with flat caps, separate from the 0.75
            // point outline of the pump bodies.
            using ( Style s = new Style() )
            {
                MeasurementUnit w = new MeasurementUnit( 0.45, MeasurementUnitType.Points );
                s.OutlineProperties.Weight = new LineWeight( w );
                s.OutlineProperties.EndCap = LineCap.Flat;
                // The piping uses this style until the arrowhead style replaces it further down.
                engine.Graphics.SetStyle( s );

                // The left line joins the two inlet lines at the circle centres, forming the
                // common suction header for both pumps.
                p1.X = ptLt.X;
                // In the 1.5 by 2 inch example, the left header runs from 0.25 to about 1.58
                // inches below the top, which are the two circle centres.
                p1.Y = for1.Center.Y;

                p2.X = ptLt.X;
                p2.Y = for2.Center.Y;

                Line ln = new Line( p1, p2 );
                Rendering.DrawGeometryPrimitive( engine, ln );

                // The right line joins the discharge lines at the tops of the circles, forming the
                // common discharge header.
                p1.X = ptRt.X;
                // Here the line runs from the top down to about 1.33 inches, the tops of the two
                // circles.
                p1.Y = for1.Top;

                p2.X = ptRt.X;
                p2.Y = for2.Top;

                Line lnSide = new Line( p1, p2 );
                Rendering.DrawGeometryPrimitive( engine, lnSide );

                // lna and lnb carry the inlet from the left edge to each circle centre; lnLt and
                // lnRt carry the discharge from each circle top to the right edge.
                p1.X = ptLt.X;
                p1.Y = for1.Center.Y;

                p2.X = for1.Center.X;
                p2.Y = for1.Center.Y;

                Line lna = new Line( p1, p2 );

                p1.X = ptLt.X;
                p1.Y = for2.Center.Y;

                p2.X = for2.Center.X;
                p2.Y = for2.Center.Y;

                Line lnb = new Line( p1, p2 );

                p1.X = for1.Center.X;
                p1.Y = for1.Top;

                p2.X = ptRt.X;
                p2.Y = for1.Top;

                Line lnLt = new Line( p1, p2 );

                p1.X = for2.Center.X;
                p1.Y = for2.Top;

                p2.X = ptRt.X;
                p2.Y = for2.Top;

                Line lnRt = new Line( p1, p2 );

                // These lines are drawn after the filled circles, so the inlet lines show across
                // the circle faces up to the centres.
                Rendering.DrawGeometryPrimitive( engine, lna );
                Rendering.DrawGeometryPrimitive( engine, lnb );
                Rendering.DrawGeometryPrimitive( engine, lnLt );
                Rendering.DrawGeometryPrimitive( engine, lnRt );

                // Arrowheads are fixed in pixels and do not scale with the symbol: about 2.67
                // pixels long and 0.67 pixels to each side of the line.
                MeasurementUnit arrowLength = new MeasurementUnit( 20.0 / 7.5, MeasurementUnitType.Pixels );
                MeasurementUnit openingWidth = new MeasurementUnit( arrowLength.Value / 4, MeasurementUnitType.Pixels );

                Polyspline polylines10 = new Polyspline();
                Polyspline polylines11 = new Polyspline();
                Polyspline polylines12 = new Polyspline();
                Polyspline polylines13 = new Polyspline();

                Point2D pDraw = new Point2D();
                Point2D pDraw1 = new Point2D();

                Line lnDraw = null;
                Line lnDraw1 = null;
                Line lnDraw2 = null;

                // Each arrowhead has its tip at the end point of its line and opens back towards
                // smaller X, so all arrows point right.
                pDraw = lna.EndPoint;
                pDraw1.X = pDraw.X - arrowLength;
                pDraw1.Y = pDraw.Y + openingWidth;
                lnDraw = new Line( pDraw, pDraw1 );

                // With the sizes above, a tip at (100, 50) pixels gives back corners at about
                // (97.33, 50.67) and (97.33, 49.33).
                pDraw.X = pDraw1.X;
                pDraw.Y = pDraw.Y - openingWidth;
                lnDraw1 = new Line( pDraw1, pDraw );

                lnDraw2 = new Line( pDraw, lna.EndPoint );

                polylines10.AddToTail( lnDraw );
                polylines10.AddToTail( lnDraw1 );
                polylines10.AddToTail( lnDraw2 );

                polylines10.CloseFigure( engine );

                // The same three sides are built for the second inlet line, and then for the two
                // discharge lines.
                pDraw = lnb.EndPoint;
                pDraw1.X = pDraw.X - arrowLength;
                pDraw1.Y = pDraw.Y + openingWidth;
                lnDraw = new Line( pDraw, pDraw1 );

                pDraw.X = pDraw1.X;
                pDraw.Y = pDraw.Y - openingWidth;
                lnDraw1 = new Line( pDraw1, pDraw );

                lnDraw2 = new Line( pDraw, lnb.EndPoint );

                polylines11.AddToTail( lnDraw );
                polylines11.AddToTail( lnDraw1 );
                polylines11.AddToTail( lnDraw2 );

                polylines11.CloseFigure( engine );

                pDraw = lnLt.EndPoint;
                pDraw1.X = pDraw.X - arrowLength;
                pDraw1.Y = pDraw.Y + openingWidth;
                lnDraw = new Line( pDraw, pDraw1 );

                pDraw.X = pDraw1.X;
                pDraw.Y = pDraw.Y - openingWidth;
                lnDraw1 = new Line( pDraw1, pDraw );

                lnDraw2 = new Line( pDraw, lnLt.EndPoint );

                polylines12.AddToTail( lnDraw );
                polylines12.AddToTail( lnDraw1 );
                polylines12.AddToTail( lnDraw2 );

                polylines12.CloseFigure( engine );

                pDraw = lnRt.EndPoint;
                pDraw1.X = pDraw.X - arrowLength;
                pDraw1.Y = pDraw.Y + openingWidth;
                lnDraw = new Line( pDraw, pDraw1 );

                pDraw.X = pDraw1.X;
                pDraw.Y = pDraw.Y - openingWidth;
                lnDraw1 = new Line( pDraw1, pDraw );

                lnDraw2 = new Line( pDraw, lnRt.EndPoint );

                polylines13.AddToTail( lnDraw );
                polylines13.AddToTail( lnDraw1 );
                polylines13.AddToTail( lnDraw2 );

                polylines13.CloseFigure( engine );
                // The arrowheads are filled with the outline colour so they read as solid heads at
                // medium weight.
                using ( Style ss = new Style() )
                {
                    ss.FillProperties = this.Style.FillProperties;
                    ss.FillProperties.Color = this.Style.OutlineProperties.Color;
                    ss.OutlineProperties = this.Style.OutlineProperties;
                    ss.OutlineProperties.EndCap = LineCap.Flat;
                    ss.OutlineProperties.Weight = new LineWeight( LineWeightType.Medium );

                    engine.Graphics.SetStyle( ss );

                    // Each arrowhead is filled and then outlined with this style.
                    Rendering.FillGeometryPrimitive( engine, polylines10 );
                    Rendering.DrawGeometryPrimitive( engine, polylines10 );

                    Rendering.FillGeometryPrimitive( engine, polylines11 );
                    Rendering.DrawGeometryPrimitive( engine, polylines11 );

                    Rendering.FillGeometryPrimitive( engine, polylines12 );
                    Rendering.DrawGeometryPrimitive( engine, polylines12 );

                    Rendering.FillGeometryPrimitive( engine, polylines13 );
                    Rendering.DrawGeometryPrimitive( engine, polylines13 );
                }
            }
        }

        /// <summary>
        /// Only the two tags are drawn here; the base text drawing is not called.
        /// </summary>
        protected override void DrawText( IRenderEngine engine )
        {
            // A tag that is empty or a single space is not drawn, so no empty outline box appears.
            if ( equipmentTag != "" && equipmentTag != " " )
            {
                RotateTag( engine );
            }

            if ( standbyTag != "" && standbyTag != " " )
            {
                RotateStandbyTag( engine );
            }

        }

        /// <summary>
        /// Draws the standby tag as text in a box centred on StandbyTagControlPoint, sized to the
        /// measured text and outlined at 0.5 points.
        /// </summary>
        void RotateStandbyTag( IRenderEngine engine )
        {
            using ( Style s = new Style() )
            {
                s.TextProperties.VerticalAlignment = VerticalAlignment.Middle;
                s.TextProperties.HorizontalAlignment = StringAlignment.Near;

                // The font is rebuilt from the name, size and style of the element's text font,
                // and it is disposed when the block ends.
                using ( Font f = new Font( Style.TextProperties.Font.Name, Style.TextProperties.Font.Size, Style.TextProperties.Font.Style ) )
                {
                    s.TextProperties.Font = f;
                    engine.Graphics.SetStyle( s );

                    IRenderGraphics graphics = engine.Graphics;

                    IxdaLio.CycadDOM.Geometry2D.ParagraphText t = new IxdaLio.CycadDOM.Geometry2D.ParagraphText( "", Rectangle2D.Empty );
                    t.Text = standbyTag;

                    Size2D size = Rendering.MeasureString( engine, standbyTag );
                    // The text box is centred on the control point, using the measured size of the
                    // string.
                    t.BoundingRectangle = new Rectangle2D( StandbyTagControlPoint.X - size.Width / 2, StandbyTagControlPoint.Y - size.Height / 2, size.Width, size.Height );

                    // The rotation angle is zero, so the transform only maps the label about its
                    // own centre in page coordinates.
                    Angle a = new Angle( 0, AngleUnitType.Degree );

                    // The graphics state is saved so the rotation transform and the outline weight
                    // set below do not leak into later drawing.
                    IRenderGraphicsState graphicsState = graphics.SaveState();

                    TransformOperationQueue transform = new TransformOperationQueue();

                    Point2D rotatePoint = new Point2D( );

                  

                    if ( t != null )
                    {
                        // The rotation centre is converted to page coordinates to match the text
                        // and the box, which are converted the same way before rendering.
                        rotatePoint = CoordinateConverter.WorldToPage( this, t.BoundingRectangle.Center );

                    }

                    if ( t == null )
                    {
                       return;
                    }

                    transform.Enqueue( new TransformRotate( a, rotatePoint ) );
                    // The composite matrix replaces the graphics transform until RestoreState
                    // below.
                    graphics.Transform = transform.GetCompositeMatrix( graphics.UnitType );
                    graphics.OutlineProperties.Weight = new LineWeight( new MeasurementUnit( 0.5, MeasurementUnitType.Points ) );
                    // RenderFill draws the text, and RenderOutline then draws the box around it.
                    CoordinateConverter.WorldToPage( this, t ).RenderFill( graphics );
                    CoordinateConverter.WorldToPage( this, t.BoundingRectangle ).RenderOutline( graphics );

                    graphics.RestoreState( graphicsState );
                    

                }
            }
        }

        /// <summary>
        /// Follows the same steps as RotateStandbyTag but for the equipment tag, with two
        /// differences: the location is used untransformed, and the style also sets a thin outline
        /// before the 0.5 point weight is set on the graphics.
        /// </summary>
        void RotateTag( IRenderEngine engine )
        {
            using ( Style s = new Style() )
            {
                s.TextProperties.VerticalAlignment = VerticalAlignment.Middle;
                s.TextProperties.HorizontalAlignment = StringAlignment.Near;
                s.OutlineProperties.Weight = LineWeight.Thin;

                using ( Font f = new Font( Style.TextProperties.Font.Name, Style.TextProperties.Font.Size, Style.TextProperties.Font.Style ) )
                {
                    s.TextProperties.Font = f;
                    engine.Graphics.SetStyle( s );

                    IRenderGraphics graphics = engine.Graphics;

                    IxdaLio.CycadDOM.Geometry2D.ParagraphText t = new IxdaLio.CycadDOM.Geometry2D.ParagraphText( "", Rectangle2D.Empty );
                    t.Text = equipmentTag;

                    Size2D size = Rendering.MeasureString( engine, equipmentTag );
                    // A string measuring 0.6 by 0.2 inches at a control point of (3, 4) gets a box
                    // that starts at (2.7, 3.9) and has that size.
                    t.BoundingRectangle = new Rectangle2D( EquipmentTagControlPoint.X - size.Width / 2, EquipmentTagControlPoint.Y - size.Height / 2, size.Width, size.Height );

                    Angle a = new Angle( 0, AngleUnitType.Degree );

                    // The state is saved before the transform and the outline weight change, and
                    // it is restored after both renders.
                    IRenderGraphicsState graphicsState = graphics.SaveState();

                    TransformOperationQueue transform = new TransformOperationQueue();

                    Point2D rotatePoint = new Point2D();

                    if ( t != null )
                    {
                        rotatePoint = CoordinateConverter.WorldToPage( this, t.BoundingRectangle.Center );

                    }

                    if ( t == null )
                    {
                        return;
                    }

                    transform.Enqueue( new TransformRotate( a, rotatePoint ) );
                    graphics.Transform = transform.GetCompositeMatrix( graphics.UnitType );
                    graphics.OutlineProperties.Weight = new LineWeight( new MeasurementUnit( 0.5, MeasurementUnitType.Points ) );
                    CoordinateConverter.WorldToPage( this, t ).RenderFill( graphics );
                    CoordinateConverter.WorldToPage( this, t.BoundingRectangle ).RenderOutline( graphics );

                    graphics.RestoreState( graphicsState );
                }
            }



        }


        #endregion

        private IxdaLio.CycadDOM.Element GetConnectedUnit()
        {
            SimpleElementCollection allConnectedUnits = new SimpleElementCollection();
            // Every connected element is collected, whatever the flow direction.
            allConnectedUnits = this.GetConnectedElements( ConnectionFlow.BiDirectional, false );

            IxdaLio.CycadDOM.Element connectedTank = null; ;

            // If several batch reactors are connected, the last one in the collection wins; with
            // none the method returns null.
            for ( int n = 0; n < allConnectedUnits.Count; n++ )
            {
                if ( allConnectedUnits[ n ] is IProcessUnit )
                {
                    string[] sa = new string[ 2 ] { "", "" };

                    // The same namespace split as ProcessType: the second dotted segment is
                    // compared, so only units whose type name reads "...BatchReactor" match.
                    sa = ( ( IProcessUnit ) allConnectedUnits[ n ] ).ToString().Split( '.' );
                    if ( sa[ 1 ] == "BatchReactor" )
                    {
                        connectedTank = allConnectedUnits[ n ];
                    }
                }
            }

            return connectedTank;
        }
        #region IProcessUnit Members

        /// <summary>
        /// Builds one ParameterList element under node. It holds the tag, the type, temperature,
        /// pressure, the connected tank ID if there is one, and the energy balance. An
        /// EnergyBalanceList child follows with heat duty, heat loss and shaft work, and the
        /// reactions come last.
        /// </summary>
        public void XmlProcessUnit( System.Xml.XmlNode node, System.Xml.XmlDocument doc )
        {
            // The cast succeeds for null, so a pump with no connected reactor still writes its
            // report without the tank ID.
            BatchReactor connectedTank = ( BatchReactor ) GetConnectedUnit();

            // Elements are created from node's owner document, so node must belong to a document.
            XmlElement pl = node.OwnerDocument.CreateElement( "ParameterList" );
            CycadXml ret = new CycadXml();

            ret.AppendXmlNode( pl, "EquipmentTag", equipmentTag );
            // processType is the stored field. It holds the type-derived name only after the
            // ProcessType getter has run or a saved value was loaded.
            ret.AppendXmlNode( pl, "Type", processType );

            ret.AppendXmlParameterNode( pl, "Temperature", Temperature.Temperature, Temperature.Unit );
            ret.AppendXmlParameterNode( pl, "Pressure", Pressure.Pressure, Pressure.Unit );

            if ( connectedTank != null )
            {
                // The ID is the reactor's own ProcessUnitID, written as text with an empty unit.
                ret.AppendXmlParameterNode( pl, "Connected Tank ID", connectedTank.ProcessUnitID.ToString(), "" );
            }

            ret.AppendXmlParameterNode( pl, "Energy Balance", energyBalance.ToString(), "" );
            
            
            //insert Energy balance Data here
            XmlElement xeel;

            xeel = pl.OwnerDocument.CreateElement( "EnergyBalanceList" );

            // Energy Balance is written both in the parameter list and inside the energy balance
            // list.
            ret.AppendXmlParameterNode( xeel, "Energy Balance", energyBalance.ToString(), "" );
            ret.AppendXmlParameterNode( xeel, "Heat Duty", heatTransferDuty.EnergyRate, heatTransferDuty.Unit );

            EnergyLoss fm = new EnergyLoss();
            // The heat loss and shaft work writers are instance methods, so a new object is made
            // only to call them on the element's values.
            fm.XmlHeatLoss( heatloss, xeel );

            Shaftwork sw = new Shaftwork();
            sw.XmlShaftwork( shaftWork, xeel );



            pl.AppendChild( xeel );

            // write reaction list
            reactionExtList.XmlWriteReactions( pl );

            // The parameter list is attached only after all its children are added.
            node.AppendChild( pl );
        }

        /// <summary>
        /// Writes one row: type in col+1, then from col+3 temperature, pressure, volume in, design
        /// volume, materials, mass in, mass out, their difference and heat duty; the row index is
        /// returned unchanged.
        /// </summary>
        public int EquipmentList( int row, int col, SheetView shv )
        {
            int coll = col;
            int rowl = row;

            // With col 0 the cells are: type 1, temperature 3, pressure 4, volume 5, design volume
            // 6, materials 7, mass in 8, mass out 9, difference 10 and heat duty 11.
            coll++;

            if ( equipmentType == "" )
            {
                // An empty equipment type is filled from the process type, and the field keeps
                // that value afterwards.
                equipmentType = processType;
            }
            shv.Cells[ rowl, coll ].Text = equipmentType;

            coll++;
            coll++;

            // The value and the unit are joined with a comma and a space.
            shv.Cells[ rowl, coll ].Text = Temperature.Temperature + ", " + Temperature.Unit;
            coll++;

            shv.Cells[ rowl, coll ].Text = Pressure.Pressure + ", " + Pressure.Unit;
            coll++;

            shv.Cells[ rowl, coll ].Text = VolumeToUnit();
            coll++;

            shv.Cells[ rowl, coll ].Text = VolumeDesignToUnit();
            coll++;

            shv.Cells[ rowl, coll ].Text = MaterialsOfConstruction.ToString();

            double totalMassIn = 0.0;
            double totalMassOut = 0.0;

            // The three mass cells share one number format with four decimal places.
            NumberCellType SpreadCellType = new NumberCellType();
            SpreadCellType.DecimalPlaces = 4;

            coll++;

            // Mass in and mass out come from a fresh flow helper for each call, given this unit.
            totalMassIn = MassToUnit();

            shv.Cells[ rowl, coll ].Value = MassToUnit();
            shv.Cells[ rowl, coll ].CellType = SpreadCellType;
            coll++;

            totalMassOut = MassFromUnit();

            shv.Cells[ rowl, coll ].Value = totalMassOut;
            shv.Cells[ rowl, coll ].CellType = SpreadCellType;
            coll++;

            // The difference is mass out minus mass in, so a positive value means more leaves the
            // unit than enters.
            shv.Cells[ rowl, coll ].Value = totalMassOut - totalMassIn;
            shv.Cells[ rowl, coll ].CellType = SpreadCellType;
            coll++;

            // Heat duty uses a single space between value and unit, without the comma the other
            // cells use.
            shv.Cells[ rowl, coll ].Text = heatTransferDuty.EnergyRate + " " + heatTransferDuty.Unit;

           



            // The caller moves on to the next row itself.
            return rowl;
        }

        /// <summary>
        /// Each call makes a fresh MassAndEnergyFlowsProcessUnit and passes this element; no result
        /// is cached.
        /// </summary>
        private double MassToUnit()
        {
            MassAndEnergyFlowsProcessUnit text = new MassAndEnergyFlowsProcessUnit();

            return text.MassToUnit( this );
        }

        private double MassFromUnit()
        {
            MassAndEnergyFlowsProcessUnit text = new MassAndEnergyFlowsProcessUnit();

            return text.MassFromUnit( this );
        }

        private string VolumeToUnit()
        {
            MassAndEnergyFlowsProcessUnit te = new MassAndEnergyFlowsProcessUnit();

            int nPlaces = 2;
            // Builds the format "{0:f2}", so 12.345 becomes "12.35" before the units are appended.
            String fstring = "{0:f" + nPlaces.ToString() + "}";

            // The volume units come from the same helper and are appended after a comma.
            double tempVal = te.VolumeToUnit( this );
            String szVolUnits = te.ProcessStreamVolumeUnits();

            return String.Format( fstring, tempVal ) + ", " + szVolUnits;
        }

        /// <summary>
        /// Uses the same two-decimal format as VolumeToUnit, for the design volume.
        /// </summary>
        private string VolumeDesignToUnit()
        {
            MassAndEnergyFlowsProcessUnit te = new MassAndEnergyFlowsProcessUnit();

            int nPlaces = 2;
            String fstring = "{0:f" + nPlaces.ToString() + "}";

            double tempVal = te.VolumeDesignToUnit( this );
            String szVolUnits = te.ProcessStreamVolumeUnits();

            return String.Format( fstring, tempVal ) + ", " + szVolUnits;

        }

        /// <summary>
        /// Despite its name, coltemp is a row index; each section heading is preceded by a blank
        /// row.
        /// </summary>
        public int ProcessDesignCriteria( int row, SheetView pdc )
        {
            int coltemp = 0;

            coltemp = row;

            // For a start row of 10: the Equipment heading is at 12, Type 13, Number of units 14,
            // Materials 15, the Operating Conditions heading 17, Temperature 18, Pressure 19, the
            // Mass Balance heading 21, and the reactions start at 22.
            coltemp++;
            coltemp++;

            // Headings use an underlined 8 point font. Labels go in column 1, values in column 3
            // and units in column 4.
            pdc.Cells[ coltemp, 1 ].Font = new Font( "Segoe UI", 8, FontStyle.Underline );
            pdc.Cells[ coltemp, 1 ].Text = "Equipment";

            coltemp++;
            pdc.Cells[ coltemp, 1 ].Text = "Type";
            // Same fill-in as EquipmentList: an empty type takes the stored process type and keeps
            // it.
            if ( equipmentType == "" )
            {
                equipmentType = processType;
            }
            pdc.Cells[ coltemp, 3 ].Text = equipmentType;

            coltemp++;
            pdc.Cells[ coltemp, 1 ].Text = "Number of units";
            pdc.Cells[ coltemp, 3 ].Text = numberOf.ToString();

            coltemp++;

            pdc.Cells[ coltemp, 1 ].Text = "Materials Of Construction";
            pdc.Cells[ coltemp, 3 ].Text = materialsOfConstruction.ToString();

            coltemp++;
            coltemp++;

            pdc.Cells[ coltemp, 1 ].Font = new Font( "Segoe UI", 8, FontStyle.Underline );
            pdc.Cells[ coltemp, 1 ].Text = "Operating Conditions";

            coltemp++;

            pdc.Cells[ coltemp, 1 ].Text = "Temperature";
            pdc.Cells[ coltemp, 3 ].Text = Temperature.Temperature;
            pdc.Cells[ coltemp, 4 ].Text = Temperature.Unit;

            coltemp++;

            pdc.Cells[ coltemp, 1 ].Text = "Pressure";
            pdc.Cells[ coltemp, 3 ].Text = Pressure.Pressure;
            pdc.Cells[ coltemp, 4 ].Text = Pressure.Unit;

            coltemp++;
            coltemp++;

            pdc.Cells[ coltemp, 1 ].Font = new Font( "Segoe UI", 8, FontStyle.Underline );
            pdc.Cells[ coltemp, 1 ].Text = "Mass Balance";
            coltemp++;

            // Value and unit columns 3 and 4 are right-aligned from the start row through the Mass
            // Balance heading row.
            for ( int i = row; i <= coltemp; i++ )
            {
                pdc.Cells[ i , 3 ].HorizontalAlignment = CellHorizontalAlignment.Right;
                pdc.Cells[ i, 4 ].HorizontalAlignment = CellHorizontalAlignment.Right;
            }

            // The reaction writer continues from the current row and returns the next row to use.
            coltemp = reactionExtList.WriteReactionsPDC( coltemp, pdc, reactionExtList.ReactionList );

            // One more row is added after the reactions before the next row index is returned.
            coltemp++;

            return coltemp;
        }


        #endregion

        /// <summary>
        /// The block text is not edited in place on the diagram.
        /// </summary>
        public override bool CanEditText()
        {
            return false;
        }

        protected override void OnConnectedToPlugPoint( IxdaLio.CycadDOM.ConnectionPoint connectionPoint, IxdaLio.CycadDOM.PlugPoint plugPoint )
        {
            base.OnConnectedToPlugPoint( connectionPoint, plugPoint );
            // Streams joined at a point named "Charge In" or "Charge Out" are coloured and
            // labelled with that name.
            if ( ( plugPoint != null ) )
            {
                // A point with any other name leaves the connected owner untouched. The colour
                // applies to any owner, while only a ProcessStream owner also gets its description
                // set.
                if ( connectionPoint.Name == "Charge In" )
                {
                    plugPoint.Owner.Style.OutlineProperties.Color = Color.MediumOrchid;

                    if ( plugPoint.Owner is ProcessStream )
                    {
                        ( ( ProcessStream ) plugPoint.Owner ).ProcessStreamDescription = "Charge In";
                    }

                }

                if ( connectionPoint.Name == "Charge Out" )
                {
                    plugPoint.Owner.Style.OutlineProperties.Color = Color.MediumOrchid;

                    if ( plugPoint.Owner is ProcessStream )
                    {
                        ( ( ProcessStream ) plugPoint.Owner ).ProcessStreamDescription = "Charge Out";
                    }
                }
            }
        }

        protected override void OnDisconnectedFromPlugPoint( IxdaLio.CycadDOM.ConnectionPoint connectionPoint, IxdaLio.CycadDOM.PlugPoint plugPoint )
        {
            base.OnDisconnectedFromPlugPoint( connectionPoint, plugPoint );
            // The stream colour is reset to black on every disconnection, whatever point it was
            // joined to; plugPoint is used without a null check.
            plugPoint.Owner.Style.OutlineProperties.Color = Color.Black;

            // Only the two charge points clear the stream description; streams on other points
            // keep theirs.
            if ( connectionPoint.Name == "Charge In" || connectionPoint.Name == "Charge Out" )
            {
                if ( plugPoint.Owner is ProcessStream )
                {
                    ( ( ProcessStream ) plugPoint.Owner ).ProcessStreamDescription = "";
                }
            }
        }

    }
}
