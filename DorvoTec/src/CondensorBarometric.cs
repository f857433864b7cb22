/*
 * Defines a process-unit diagram element that draws a closed vessel outline with a pointed bottom,
 * a side feed line and a small arrow, plus a movable text tag, and carries process data such as
 * volume, temperature, pressure, energy balance, materials and reactions. The parameterless
 * constructor builds the heat-transfer and design point collections. OnAddToDiagram attaches the
 * stream connection points and places the tag. OnSizePositionChanged and MoveElementPointCallback
 * keep the tag at a stored offset from the bounding-rectangle centre. SerializeObjectInfo and
 * DeserializeObjectInfo must write and read the same fields in the same order. The element's data
 * is also exported as an XML parameter list and as rows of FarPoint spreadsheet cells.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Xml;
using System.Xml.Serialization;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.Serialization;
using System.Collections;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

namespace DorvoTec
{
    /// <summary>
    /// Two construction paths exist: the parameterless constructor fills the heat-transfer and
    /// design point collections, while the archive constructor leaves them null so that
    /// DeserializeObjectInfo can rebuild them from the stored counts.
    /// </summary>
    [Serializable( )]
    [CustomElementType( "CondensorBarometric", "Jordan", "Old Library" )]
    [Description( "CondensorBarometric" )]
    [CycadElement( "Process Unit" )]
    [TypeConverter( typeof( CycadElementTypeConverter ) )]
    public class CondensorBarometric:
        Custom2DElement,
        IProcessUnit,
        IReactor,
        IDesignPointContainer,
        IProcessUnitResults,
        IVolume
    {
        #region Structure Elements

        /// <summary>
        /// Reached only through ReactionSingle; SerializeObjectInfo does not write it and
        /// CloneInternals does not copy it, so it does not survive a save or a clone.
        /// </summary>
        private Reaction reactionSingle = null;

        #endregion

        #region Member Variables 

		/// <summary>
		/// Created with this element as owner; on an archive-built instance it stays null unless
		/// the archive holds at least one heat-transfer point.
		/// </summary>
		private ConnectionPointCollection heatTransferPoints = null;
        /// <summary>
        /// Holds designpt after parameterless construction; on an archive-built instance it stays
        /// null unless the archive stores at least one design point.
        /// </summary>
        private ConnectionPointCollection designPoints = null;   
        /// <summary>
        /// Built once, lazily, in BuildControlPoints; the callbacks below recognise it by reference
        /// comparison against the element point they are given.
        /// </summary>
        private ControlPoint pTagControlPoint;
        /// <summary>
        /// Distance from the bounding-rectangle centre to the tag. OnSizePositionChanged adds it to
        /// the centre to place the tag, so a tag keeps its relative place when the element moves or
        /// is resized.
        /// </summary>
        private Point2D pTagControlPointOffset;
        private bool active = true;
        /// <summary>
        /// Constant text returned by the Reactions property; nothing in this class assigns it
        /// again.
        /// </summary>
        private string reactions = "Reactions";
        private ArrayList reactionList = new ArrayList();
        private ReactionExtList reactionExtList = new ReactionExtList();
        private ArrayList componentsList = new ArrayList();
        private ArrayList selectedList = new ArrayList();
        private VolumeAndUnit volume = new VolumeAndUnit();
        private TemperatureAndUnit temperature = new TemperatureAndUnit();
        private PressureAndUnit pressure = new PressureAndUnit();
        private eEnergyBalance energyBalance = eEnergyBalance.Isothermal;
        private eReactorModel reactorModel = eReactorModel.Extent;
        private EnergyRateAndUnit heatTransferDuty = new EnergyRateAndUnit();
        private eVesselMaterialsOfConstruction materialsOfConstruction = eVesselMaterialsOfConstruction.MildSteel;
        private eVesselOrientation2 vesselOrientation = eVesselOrientation2.Right;
        private EnergyLoss heatloss = new EnergyLoss();
        /// <summary>
        /// These four stream points and designpt are added to ConnectionPoints in OnAddToDiagram,
        /// and only when the element has no connection points yet; PositionConnectionPoints later
        /// overwrites the offsets of input1 and input2.
        /// </summary>
        private ConnectionPoint input1 = new ConnectionPoint( ConnectionPointType.Feed, ElementPointPositionType.Left, "Gas In" );
        private ConnectionPoint input2 = new ConnectionPoint( ConnectionPointType.Feed, ElementPointPositionType.TopRight, "Cooling Water" );
        private ConnectionPoint output1 = new ConnectionPoint( ConnectionPointType.Product, ElementPointPositionType.Bottom, "Outlet" );
        private ConnectionPoint gasOut = new ConnectionPoint( ConnectionPointType.Product, ElementPointPositionType.Top, "Vent" );
        /// <summary>
        /// Both heat-transfer points sit at the bottom position; the parameterless constructor
        /// places them in heatTransferPoints, not in ConnectionPoints.
        /// </summary>
        private HeatTransferPoint heatTransferPtIn = new HeatTransferPoint( ConnectionPointType.Feed, ElementPointPositionType.Bottom, "Heat Transfer Inlet" );
        private HeatTransferPoint heatTransferPtOut = new HeatTransferPoint( ConnectionPointType.Product, ElementPointPositionType.Bottom, "Heat Transfer Outlet" );
        /// <summary>
        /// Appears in designPoints and, after OnAddToDiagram, in ConnectionPoints too;
        /// DeserializeObjectInfo replaces this reference with objects read from the archive.
        /// </summary>
        private DesignPoint designpt = new DesignPoint( ConnectionPointType.Feed, ElementPointPositionType.Middle, "Design Point" );
        /// <summary>
        /// Stays -1 until set through ProcessUnitID, whose setter raises no property events.
        /// </summary>
        private int processUnitID = -1;
        private string processType = "";
        private string equipmentTag = "";
        private string equipmentDescription = "";
        private string equipmentType = "";
        private eDesignMode designMode = eDesignMode.Design;
        /// <summary>
        /// World position of the tag's centre; this default is overwritten in OnAddToDiagram and
        /// again on every size or position change.
        /// </summary>
        private Point2D pTagControlPointLocation = new Point2D( 0.5, 0.5, MeasurementUnitType.Metric1 );
        private int numberOf = 1;

        #endregion

        #region Constructor

        public CondensorBarometric()
		{
            // Outline weight of 0.5 mm, which matches the weight DrawShape and RotateTag use for
            // their own strokes.
            MeasurementUnit temp = new MeasurementUnit( 0.5, MeasurementUnitType.Millimeters );
            this.Style.OutlineProperties.Weight = new LineWeight( temp );

            heatTransferPoints = new ConnectionPointCollection( this );
            // Points are added only when the fresh collection reports no entries, so the two
            // heat-transfer points are never added twice here.
            if( this.heatTransferPoints.Count == 0 )
            {
                heatTransferPoints.Add( this.heatTransferPtIn );
                heatTransferPoints.Add( this.heatTransferPtOut );
            }

            designPoints = new ConnectionPointCollection( this );
            // DesignPoints returns the designPoints field just assigned, so this checks the new
            // collection.
            if( this.DesignPoints.Count == 0 )
            {
                designPoints.Add( this.designpt );
            }
        }
		/// <summary>
		/// Field initializers still run for this constructor, so the stream points are new objects
		/// and both point collections start null; restoring saved state is left to
		/// DeserializeObjectInfo.
		/// </summary>
		[Description( "Constructor." )]
		protected CondensorBarometric( IxdaLio.Serialization.StructuredDeserializationArchive archive )
			: base ( archive )
		{

        }

		#endregion

		#region Serialization

		/// <summary>
		/// Writes the element's fields in a fixed order that DeserializeObjectInfo reads back one
		/// for one. Following the existing pattern, a new field goes after active, under a higher
		/// version number, with a matching version-guarded read; reordering any write breaks every
		/// archive already saved.
		/// </summary>
		[Description( "Serializes the object info part for the element.")]
		protected override void SerializeObjectInfo(	IxdaLio.Serialization.StructuredSerializationArchive archive )
		{
			base.SerializeObjectInfo( archive );

            archive.WriteVersion( 2, 0, 0, 3 );

            archive.WriteObject( this.reactionExtList );
            archive.WriteObject( this.volume );
			archive.WriteObject( this.temperature );
			archive.WriteObject( this.pressure );
            archive.Write( ( int )this.reactorModel );
            archive.Write( ( int )this.designMode );
            archive.Write( this.processUnitID );
            archive.Write( this.equipmentTag );
            archive.Write( this.equipmentDescription );
            archive.Write( this.processType );
            archive.Write((int)this.energyBalance);
            archive.WriteObject(this.heatTransferDuty);
            archive.Write((int)this.materialsOfConstruction);

            // A missing collection is written as a count of 0, so the reader creates no collection
            // and reads no points for it.
            if (this.heatTransferPoints == null)
            {
                archive.Write(0);
            }
            else
            {
                archive.Write(this.heatTransferPoints.Count);
                for (int i = 0; i < this.heatTransferPoints.Count; i++)
                {
                    // Each entry is cast to HeatTransferPoint, so a point of any other type in
                    // this collection throws InvalidCastException and stops the save.
                    archive.WriteObject((HeatTransferPoint)this.heatTransferPoints[i]);
                }
            }

            if (this.designPoints == null)
            {
                archive.Write( 0 );
            }
            else
            {
                archive.Write( this.designPoints.Count );
                for ( int counter = 0; counter < this.designPoints.Count; counter++ )
                {
                    // Same count-then-objects layout as the heat-transfer points; the reader
                    // relies on the count to know how many objects follow.
                    archive.WriteObject( ( DesignPoint )this.designPoints[ counter ] );
                }
            }

            // designpt is written again on its own after the list, so the reader can restore the
            // field apart from the list entries.
            archive.WriteObject( this.designpt );
            DomSerializationHelper.WritePoint2D( archive, this.pTagControlPointLocation );
            archive.WriteObject( this.heatloss );
            archive.Write( ( int )this.vesselOrientation );
            archive.Write( numberOf );
            archive.Write( this.equipmentType );
            archive.Write( this.active );
		}

		/// <summary>
		/// Mirrors SerializeObjectInfo read for read; every read consumes the next stored value, so
		/// one skipped or extra read shifts all later fields.
		/// </summary>
		[Description("Deserializes the object info part for the element.")]
		protected override void DeserializeObjectInfo(IxdaLio.Serialization.StructuredDeserializationArchive archive)
		{
			base.DeserializeObjectInfo(archive);
            // ReadVersion returns the version the archive was written with, used below to pick the
            // reaction format and the optional trailing fields.
            int archivedVersion = archive.ReadVersion( 2, 0, 0, 3 );
            int lengthHT = 0;
            if( archivedVersion < DottedVersion.BuildVersion( 2, 0, 0, 0 ) )
            {
                int lengthReactions = archive.ReadInt32();
                for( int i = 0; i < lengthReactions; i++ )
                {
                    // The as-cast yields null for an object that is not a Reaction, and that null
                    // is still added to the list.
                    this.reactionExtList.ReactionList.Add( archive.ReadObject() as Reaction );
                }
            }
            else
            {
                this.reactionExtList = archive.ReadObject() as ReactionExtList;
            }
			this.volume = archive.ReadObject() as VolumeAndUnit;
            this.temperature = archive.ReadObject() as TemperatureAndUnit;
            this.pressure = archive.ReadObject() as PressureAndUnit;
            this.reactorModel = ( eReactorModel )archive.ReadInt32();
            this.designMode = ( eDesignMode )archive.ReadInt32(); 
            this.processUnitID = archive.ReadInt32();  
            this.equipmentTag = archive.ReadString();
            this.equipmentDescription = archive.ReadString();  
            this.processType = archive.ReadString();  
            this.energyBalance = (eEnergyBalance)archive.ReadInt32();
            this.heatTransferDuty = archive.ReadObject() as EnergyRateAndUnit;
            this.materialsOfConstruction = (eVesselMaterialsOfConstruction)archive.ReadInt32();

            lengthHT = 0;
            lengthHT = archive.ReadInt32();
            // A collection is created only when there is something to put in it; with a count of 0
            // a null collection stays null.
            if (this.heatTransferPoints == null && lengthHT > 0)
            {
                this.heatTransferPoints = new ConnectionPointCollection(this);
            }
            // When the collection already holds points, the ones read here are appended after
            // them.
            if (this.heatTransferPoints != null)
            {
                HeatTransferPoint tempHeatTransferPt = new HeatTransferPoint(ConnectionPointType.Feed, ElementPointPositionType.Left);
                for (int i = 0; i < lengthHT; i++)
                {
                    HeatTransferPoint htPoint = archive.ReadObject() as HeatTransferPoint;
                    if (this.heatTransferPoints != null)
                    {
                        heatTransferPoints.Add(htPoint);
                    }
                }
            }

            int length = 0;
            length = archive.ReadInt32();
            if( this.designPoints == null && length > 0 )
            {
                this.designPoints = new ConnectionPointCollection( this );
            }

            if( this.designPoints != null )
            {
                for( int counter = 0; counter < length; counter++ )
                {
                    // Each read replaces designpt, so after the loop the field refers to the last
                    // list entry until the separate read that follows.
                    this.designpt = archive.ReadObject() as DesignPoint;
                    if( this.designPoints != null )
                    {
                        this.designPoints.Add( this.designpt );
                    }
                }
            }

            // The field ends as the object written on its own after the list.
            this.designpt = archive.ReadObject() as DesignPoint;
            this.pTagControlPointLocation = DomSerializationHelper.ReadPoint2D( archive );
            // The tag's offset is not written: it is taken back from the place read, from the
            // centre OnSizePositionChanged places it from.
            this.pTagControlPointOffset = new Point2D(this.pTagControlPointLocation - this.BoundingRectangle.Center);
            this.heatloss = archive.ReadObject() as EnergyLoss;
            this.vesselOrientation = ( eVesselOrientation2 )archive.ReadInt32();

            if( archivedVersion > DottedVersion.BuildVersion( 1, 0, 0, 0 ) )
            {
                numberOf = archive.ReadInt32( );
            }
            if( archivedVersion > DottedVersion.BuildVersion( 1, 0, 0, 1 ) )
            {
                equipmentType = archive.ReadString( );
            }
            if( archivedVersion > DottedVersion.BuildVersion( 1, 0, 0, 2 ) )
            {
                active = archive.ReadBoolean( );
            }
		}
        
        /// <summary>
        /// Fills a shallow copy with cloned unit objects and copied values; fields not assigned
        /// here keep whatever the base clone and the shallow copy already hold.
        /// </summary>
        protected override void CloneInternals( IxdaLio.CycadDOM.BaseObject shallowCopy, bool resetNontransferableData )
        {
            base.CloneInternals( shallowCopy, resetNontransferableData );

            // A copy of another type gets only the base class's work.
            if( !( shallowCopy is CondensorBarometric ) )
            {
                return;
            }

            ( shallowCopy as CondensorBarometric ).reactionExtList = ( ReactionExtList )this.reactionExtList.Clone( );   
            ( shallowCopy as CondensorBarometric ).Volume = ( VolumeAndUnit )this.Volume.Clone( );
            ( shallowCopy as CondensorBarometric ).Temperature = ( TemperatureAndUnit )this.Temperature.Clone( );
            ( shallowCopy as CondensorBarometric ).Pressure = ( PressureAndUnit )this.Pressure.Clone();       
            ( shallowCopy as CondensorBarometric ).reactorModel = this.reactorModel;
            ( shallowCopy as CondensorBarometric ).designMode = this.designMode;
            ( shallowCopy as CondensorBarometric ).equipmentTag = this.equipmentTag;
            ( shallowCopy as CondensorBarometric ).equipmentDescription = this.equipmentDescription;
            ( shallowCopy as CondensorBarometric ).EnergyBalance = this.energyBalance;
            ( shallowCopy as CondensorBarometric ).ProcessType = this.processType;
            ( shallowCopy as CondensorBarometric ).heatTransferDuty = ( EnergyRateAndUnit )this.heatTransferDuty.Clone( );
            ( shallowCopy as CondensorBarometric ).Style = ( Style )this.Style.Clone( );
            ( shallowCopy as CondensorBarometric ).Size = base.Size;
            ( shallowCopy as CondensorBarometric ).EquipmentType = equipmentType;

            ( shallowCopy as CondensorBarometric ).pTagControlPointLocation = this.pTagControlPointLocation;
            ( shallowCopy as CondensorBarometric ).pTagControlPointOffset = this.pTagControlPointOffset;
        }

        #endregion

        #region Properties

        #region Appearance

        /// <summary>
        /// Fixed text for the element type, independent of any instance data.
        /// </summary>
        [Browsable( false )]
        public override string FriendlyTypeName
        {
            get
            {
                return( "CondensorBarometric" );
            }
        }
        /// <summary>
        /// Same fixed text as FriendlyTypeName.
        /// </summary>
        [Browsable( false )]
        public override string Description
        {
            get
            {
                return( "CondensorBarometric" );
            }
        }
		/// <summary>
		/// Hides the base property to add designer attributes. Only a real change raises the
		/// changing event, sets the base value, invalidates for a redraw and raises the changed
		/// event; assigning the current value does nothing.
		/// </summary>
		[CycadElement]
		[Category( "Appearance" )]
		[Description( "Visibility" )]
		[Hookable( true )]
		[Recordable( true )]
		[InvalidateOnChanged( true )]
		[MergableProperty( false )]
		public new bool Visible
		{
			get
			{
				return ( base.Visible );
			}
			set
			{
				if( base.Visible != value )
				{
					this.RaisePropertyChangingEvent( "Visible", false );
					base.Visible = value;
					this.Invalidate( );
					this.RaisePropertyChangedEvent( "Visible", false );
				}
			}
		}
		/// <summary>
		/// Same change-only pattern as Visible; CloneInternals replaces the copy's style through
		/// this setter with a cloned Style.
		/// </summary>
		[CycadElement]
		[Category( "Appearance" )]
		[Description( "Style")]
		public new Style Style
		{
			get
			{
				return( base.Style );
			}
			set
			{
				if( this.Style != value )
				{
					this.RaisePropertyChangingEvent( "Style", true );
					base.Style = value;
					this.Invalidate( );
					this.RaisePropertyChangedEvent( "Style", true );
				}
			}
		}
		/// <summary>
		/// Read-only here; the collection itself comes from the base element.
		/// </summary>
		[CycadElement]
		[Category( "Appearance" )]
		[Description( "Set the layer to which this drawing element belongs.")]
		public new ElementLayerCollection Layers
		{
			get
			{
				return( base.Layers );
			}
		}
		/// <summary>
		/// Same change-only pattern; OnSizePositionChanged swaps a pixel-based size for a fixed
		/// metric one.
		/// </summary>
		[CycadElement]
		[Category( "Appearance" )]
		[Description( "Size" )]
		public new Size2D Size
		{
			get
			{
				return( base.Size );
			}
			set
			{
				if( base.Size != value )
				{
					this.RaisePropertyChangingEvent( "Size", false );
					base.Size = value;
					this.Invalidate( );
					this.RaisePropertyChangedEvent( "Size", false );
				}
			}
		}
		/// <summary>
		/// Same change-only pattern as Visible.
		/// </summary>
		[CycadElement]
		[Category( "Appearance" )]
		[Description( "Opacity" )]
		public new float Opacity
		{
			get
			{
				return( base.Opacity );
			}
			set
			{
				if( this.Opacity != value )
				{
					this.RaisePropertyChangingEvent( "Opacity", false );
					base.Opacity = value;
					this.Invalidate( );
					this.RaisePropertyChangedEvent( "Opacity", false );
				}
			}
		}
		/// <summary>
		/// Same pattern, but the event name is "Pinpoint", so listeners matching on names must use
		/// that spelling.
		/// </summary>
		[CycadElement]
		[Category( "Appearance" )]
		[Description( "Pinpoint" )]
		public new ElementPinPoint PinPoint
		{
			get
			{
				return( base.PinPoint );
			}
			set
			{
				if( base.PinPoint != value )
				{
					this.RaisePropertyChangingEvent( "Pinpoint", false );
					base.PinPoint = value;
					this.Invalidate( );
					this.RaisePropertyChangedEvent( "Pinpoint", false );
				}
			}
		}

        #endregion

        #region ProcessUnit


        /// <summary>
        /// Empty until OnAddToDiagram adds the four stream points and designpt.
        /// </summary>
        [Category("Process Unit")]
        [Description("Connection points for the connection of input and output streams to the unit")]
        [CycadElement]
        public new ConnectionPointCollection ConnectionPoints
        {
            get
            {
                return (base.ConnectionPoints);
            }
        }

        /// <summary>
        /// Unlike most setters here, this one raises both events on every assignment, even of an
        /// unchanged value, and does not invalidate.
        /// </summary>
        [CycadElement]
        [Category("Process Unit")]
        [Description("The number of pieces of equipment that is represented by this symbol.")]
        public int NumberOf
        {
            get
            {
                return ( numberOf );
            }
            set
            {
                RaisePropertyChangingEvent( "NumberOf", false );
                numberOf = value;
                RaisePropertyChangedEvent( "NumberOf", false );
            }
        }
        /// <summary>
        /// Replacing the point here changes neither designPoints nor ConnectionPoints, which keep
        /// the object they already hold; no events are raised.
        /// </summary>
        [Browsable( false )]
        public DesignPoint DesignPoint
        {
            get 
            {
                return this.designpt; 
            }
            set 
            {
                if( this.designpt != value )
                {
                    this.designpt = value;
                }
            }
        }
        /// <summary>
        /// Plain replacement with no events; SerializeObjectInfo writes a count of 0 when this is
        /// set to null.
        /// </summary>
        [Category( "Process Unit" )]
        public ConnectionPointCollection DesignPoints
        {
            get 
            {
                return designPoints;
            }
            set 
            {
                if( designPoints != value )
                {
                    designPoints = value;
                }
            }
        }

        /// <summary>
        /// Serialized, but CloneInternals leaves it to the shallow copy.
        /// </summary>
        [Category("EnergyBalance")]
        [CycadElement]
        [Description("Sets the amount or returns the calculated amount of heat lost or gained from the environment.")]
        public EnergyLoss HeatLoss
        {
            get
            {
                return this.heatloss;
            }
            set
            {
                if (this.heatloss != value)
                {
                    RaisePropertyChangingEvent("HeatLoss");
                    this.heatloss = value;
                    RaisePropertyChangedEvent("HeatLoss");
                }
            }
        }

        /// <summary>
        /// OnAddToDiagram hands this list to designpt; setting a new list here afterwards does not
        /// pass it on.
        /// </summary>
        [Category("Process Unit")]
        [Browsable( false )]
        public ArrayList ComponentsList
        {
            get { return this.componentsList; }
            set { this.componentsList = value; }
        }

        /// <summary>
        /// Both branches return the field, so the getter yields the field as it stands, null
        /// included; the setter raises events under the name "Selected".
        /// </summary>
        [Browsable( false )]
        public ArrayList SelectedList
        {
            get 
            { 
                if( this.selectedList != null )
                {
                    return this.selectedList; 
                }
                else
                {
                    return null;
                }
            }
            set 
            { 
                if( selectedList != value )
                {
                    this.RaisePropertyChangingEvent( "Selected", true );
                    selectedList = value;
                    this.RaisePropertyChangedEvent( "Selected", true );
                }
            }
        }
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
        /// <summary>
        /// Shown as read-only in the property grid but still settable from code, without change
        /// events.
        /// </summary>
        [Category( "Process Unit" )]
        [ReadOnly( true )]
        [Description( "The ProcessUnitID value, which is set automatically")]
        [CycadElement]
        public int ProcessUnitID
        {
            get
            {
                return processUnitID;
            }
            set 
            {
                if( processUnitID != value )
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
                // Takes the text after the first '.' of ToString(). For example,
                // "DorvoTec.CondensorBarometric" gives "CondensorBarometric". This
                // needs at least one '.' in ToString(); without one, index 1 is out of range. The
                // getter also overwrites the stored field, so the value from the setter or the
                // archive is replaced on every read.
                string eType = this.ToString( );
                string[] equipType = new string[ 2 ] { "", "" };
                equipType = eType.Split( new char[] { '.' } );
                processType = equipType[ 1 ];
                return processType; 
            }
            set 
            {
                if( processType != value )
                {
                    processType = value;
                }
            }
        }
        /// <summary>
        /// The tag text drawn by DrawText; a change only invalidates the element so the tag is
        /// redrawn, with no property events.
        /// </summary>
        [Category("Process Unit")]
        [Description("The equipment number or tag.")]
        [CycadElement]
        [Editor(typeof(IxdaLio.CycadDOM.Design.MultilineTextEditor), typeof(UITypeEditor))]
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
                    equipmentTag = value;
                    this.Invalidate();
                }
            }
        }
        /// <summary>
        /// Invalidates on change like EquipmentTag, though DrawText draws only the tag.
        /// </summary>
        [Category("Process Unit")]
        [Description("A description of the equipment.")]
        [CycadElement]
        [Editor(typeof(IxdaLio.CycadDOM.Design.MultilineTextEditor), typeof(UITypeEditor))]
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
                    equipmentDescription = value;
                    this.Invalidate();
                }
            }
        }
        /// <summary>
        /// Left empty, EquipmentList and ProcessDesignCriteria replace it with processType, so
        /// after either report the substituted text is also what gets saved.
        /// </summary>
        [Category("Process Unit")]
        [Description("The type, model or additional name of the equipment.")]
        [CycadElement]
        [Editor( typeof( IxdaLio.CycadDOM.Design.MultilineTextEditor ), typeof( UITypeEditor ) )]
        public string EquipmentType
        {
            get
            {
                return equipmentType;
            }
            set
            {
                if( equipmentType != value )
                {
                    equipmentType = value;
                    this.Invalidate( );
                }
            }
        }

        #endregion

        #region Calculation

        /// <summary>
        /// Plain assignment without events; the value is saved and cloned.
        /// </summary>
        [Category("Parameters")]
        [Description("The type of reactor model to be used.")]
        public eReactorModel ReactorModel
        {
            get
            {
                return reactorModel;
            }
            set
            {
                if( reactorModel != value )
                {
                    reactorModel = value;
                }
            }
        }
        /// <summary>
        /// Setting a new location raises property events named "pTagControlPoint" around
        /// size-position events. It does not touch pTagControlPointOffset; MoveElementPointCallback
        /// updates that before calling here.
        /// </summary>
        [ReadOnly( true )]
        [Category( "Process Unit" )]

        [Description("Position of the TagControlPoint")]
        public Point2D EquipmentTagControlPoint
        {
            get
            {
                return pTagControlPointLocation;
            }
            set
            {
                Point2D newValue = value;

                if( this.pTagControlPointLocation != newValue )
                {
                    this.RaisePropertyChangingEvent( "pTagControlPoint" );
                    this.RaiseSizePositionChangingEvent( );

                    pTagControlPointLocation = newValue;

                    this.RaiseSizePositionChangedEvent( );
                    this.RaisePropertyChangedEvent( "pTagControlPoint" );
                }
            }
        }

        #endregion

        #region Control Points

        /// <summary>
        /// Adds the tag handle to the base handles each time the collection is rebuilt. The handle
        /// is created once, yellow and user-positioned with an empty offset, so its place comes
        /// from GetElementPointLocationCallback.
        /// </summary>
        protected override ControlPointCollection BuildControlPoints()
        {
            ControlPointCollection newControlPoints = base.BuildControlPoints();
            if( pTagControlPoint == null )
            {
                pTagControlPoint = new ControlPoint( ElementPointPositionType.User, Point2DExtended.Empty );
                pTagControlPoint.FillColor = Color.Yellow;
            }
            newControlPoints.Add( pTagControlPoint );

            return newControlPoints;
        }
        /// <summary>
        /// Claiming the tag handle routes its location and moves through the callbacks below
        /// instead of the base logic.
        /// </summary>
        public override bool GetElementPointCallbackSupported( ElementPoint elementPoint )
        {
            if( elementPoint == pTagControlPoint )
            {
                return true;
            }
            return base.GetElementPointCallbackSupported( elementPoint );
        }
        /// <summary>
        /// The tag handle is reported at the stored tag location; every other point is left to the
        /// base.
        /// </summary>
        public override Point2D GetElementPointLocationCallback( ElementPoint elementPoint )
        {
            Point2D LeftBottomRectCoord = new Point2D( BoundingRectangle.Left, BoundingRectangle.Bottom );

            if( elementPoint == pTagControlPoint )
            {
                return pTagControlPointLocation;
            }

            return base.GetElementPointLocationCallback( elementPoint );
        }
        /// <summary>
        /// Allows every point to move, leaving the requested offset unchanged.
        /// </summary>
        public override bool CanMoveElementPointCallback( ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset )
        {
            return true;
        }
        /// <summary>
        /// For the tag handle the dragged position is stored as an offset from the centre, then
        /// applied through EquipmentTagControlPoint. For example, with the centre at (1, 1) and the
        /// tag dragged to (1.2, 2.5), the offset becomes (0.2, 1.5). Other points are ignored here.
        /// </summary>
        public override void MoveElementPointCallback( ElementPoint elementPoint, Size2D offset )
        {
            if( elementPoint == pTagControlPoint )
            {
                Point2D point = this.EquipmentTagControlPoint;
                point.Offset( offset );
                this.pTagControlPointOffset.X = point.X - this.BoundingRectangle.Center.X;
                this.pTagControlPointOffset.Y = point.Y - this.BoundingRectangle.Center.Y;
                this.EquipmentTagControlPoint = point;
            }
        }
        /// <summary>
        /// Adds nothing to the base behaviour.
        /// </summary>
        protected override void OnSizePositionChanging( EventArgs e )
        {
            base.OnSizePositionChanging( e );
        }

        /// <summary>
        /// Sets offsets for input1 and input2 from a quarter of the element height; the other
        /// points keep the positions given in their constructors. For example, a height of 1.5
        /// gives a quarter of 0.375, so input1's offset is -0.5625 and input2's is +0.375 in Y.
        /// </summary>
        void PositionConnectionPoints()
        {
            MeasurementUnit deltaY = new MeasurementUnit( );
            deltaY = ( this.BoundingRectangle.Height )/4.0;

            Point2D controlPoint = new Point2D();
            if( this.input1 != null)
            {
                controlPoint.Y = new MeasurementUnit( 0, MeasurementUnitType.Metric1 );
                controlPoint.X = new MeasurementUnit( 0, MeasurementUnitType.Metric1 );
                controlPoint.Y = controlPoint.Y - deltaY*1.5;
                input1.PositionType = ElementPointPositionType.Left;
                input1.Offset = new Point2DExtended( controlPoint );
            }
            if( this.input2 != null)
            {
                controlPoint.Y = new MeasurementUnit( 0, MeasurementUnitType.Metric1 );
                controlPoint.X = new MeasurementUnit( 0, MeasurementUnitType.Metric1 );
                controlPoint.Y = controlPoint.Y + deltaY;
                // input2 follows the vessel orientation, matching the side of the feed line in
                // DrawShape; VesselOrientation's setter does not call this method, so the side is
                // set when the element is added to a diagram.
                if (this.vesselOrientation == eVesselOrientation2.Left)
                {
                    input2.PositionType = ElementPointPositionType.TopLeft;
                }
                else
                {
                    input2.PositionType = ElementPointPositionType.TopRight;
                }
                input2.Offset = new Point2DExtended( controlPoint );
            }
        }

        #endregion

        /// <summary>
        /// Finishes setup once the element is in a document: shares the component list with
        /// designpt, adds the stream points if none exist, places the tag, then sets the inlet
        /// offsets.
        /// </summary>
        protected override void OnAddToDiagram( Document document )
        {
            base.OnAddToDiagram( document );

            // Gives the design point this element's component list reference.
            designpt.ComponentsList = this.componentsList;

            // The check stops a second addition of the same points when the element already has
            // connection points.
            if( this.ConnectionPoints.Count == 0 )
            {
                this.ConnectionPoints.Add( this.input1 );
                this.ConnectionPoints.Add( this.input2 );
                this.ConnectionPoints.Add( this.output1 );
                this.ConnectionPoints.Add( this.gasOut );
                this.ConnectionPoints.Add( this.designpt );
            }

            Point2D center = this.BoundingRectangle.Center;
            // Moves the tag 1.5 half-heights from the centre. For example, with a height of 1.5,
            // this is 1.125. A placed tag keeps its stored offset.
            if (this.pTagControlPointOffset == new Point2D())
                this.pTagControlPointOffset.Y = ( this.BoundingRectangle.Height / 2 )*1.5;
            // Adds the offset to the centre to get the tag's world position.
            center.Offset( this.pTagControlPointOffset );

            pTagControlPointLocation = center;
            
            // Runs after the tag is placed; it depends only on the current height and orientation.
            PositionConnectionPoints();
        }

        /// <summary>
        /// Recomputes the tag from the current centre and the stored offset, so the tag moves with
        /// the element.
        /// </summary>
        protected override void OnSizePositionChanged(EventArgs e)
        {
            base.OnSizePositionChanged(e);

            // A size still in pixels (not sized yet) is replaced by a fixed 0.75 x 1.5 Metric1 size.
            if( base.Size.GetUnitType( ) == MeasurementUnitType.Pixel )
            {
                base.Size = new Size2D( new MeasurementUnit( 0.75, MeasurementUnitType.Metric1 ), new MeasurementUnit( 1.5, MeasurementUnitType.Metric1 ) );
            }

            // Uses the centre after any size replacement above, so a newly sized element places
            // its tag from the metric bounds.
            Point2D endpoint = new Point2D ( this.BoundingRectangle.Center.X, this.BoundingRectangle.Center.Y );

            endpoint.X = endpoint.X + pTagControlPointOffset.X;
            endpoint.Y = endpoint.Y + pTagControlPointOffset.Y;
            pTagControlPointLocation = endpoint;
        }

        /// <summary>
        /// Plain assignment without events; saved and cloned.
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
                if( designMode != value )
                {
                    designMode = value;
                }
            }
        }
        /// <summary>
        /// Always returns the constant "Reactions" text; it exists so the property grid shows an
        /// entry that opens the editor named in the Editor attribute. XmlIgnore keeps it out of XML
        /// serialization.
        /// </summary>
        [XmlIgnore]
        [Category("Calculation")]
        [Description( "Reactions Property Editor")]
        [Hookable( true )]
        [InvalidateOnChanged( true )]
        [MergableProperty( false )]
        [CycadElement]
        [Editor( typeof( UIReactionEventEditor ), typeof( UITypeEditor ) )]
        public string Reactions
        {
            get
            {
                return( reactions );
            }
        }
        /// <summary>
        /// Both branches return the field, null included; the setter raises "ReactionList" events
        /// only when the reference changes.
        /// </summary>
        [Browsable( false )]
        public ReactionExtList ReactionList
        {
            get 
            {
                if( this.reactionExtList != null )
                {
                    return this.reactionExtList; 
                }
                else
                {
                    return null;
                }
            }
            set 
            { 
                if( reactionExtList != value )
                {
                    this.RaisePropertyChangingEvent( "ReactionList", true );
                    reactionExtList = value;
                    this.RaisePropertyChangedEvent( "ReactionList", true );
                }
            }
        }
        /// <summary>
        /// Raises events named "Orientation"; the new side is drawn on the next redraw, since
        /// DrawShape reads this field.
        /// </summary>
        [Category("Vessel")]
		[Description("Orientation of the vessel.")]
		[Hookable( true )]
		[Recordable( true )]
		[InvalidateOnChanged( true )]
		[CycadElement]
        public eVesselOrientation2 VesselOrientation
        {
            get
            {
                return vesselOrientation;
            }
            set
            {
                if( vesselOrientation != value )
                {
                    this.RaisePropertyChangingEvent( "Orientation", true );
                    vesselOrientation = value;
                    this.RaisePropertyChangedEvent( "Orientation", true );
                }
            }
        }
        /// <summary>
        /// Replaced only when the reference differs; the same pattern holds for Temperature and
        /// Pressure below.
        /// </summary>
        [Category("Calculation")]
		[Description("CondensorBarometric Volume" )]
		[Hookable( true )]
		[Recordable( true )]
		[InvalidateOnChanged( true )]
		[CycadElement]
        public VolumeAndUnit Volume
        {
            get
            {
                return volume;
            }
            set
            {
                if( this.volume != value )
                {
                    this.RaisePropertyChangingEvent( "Volume", true );
                    volume = value;
                    this.RaisePropertyChangedEvent( "Volume", true );
                }
            }
        }
        /// <summary>
        /// Saved, but not copied by CloneInternals.
        /// </summary>
        [Category("Vessel")]
        [Description("CondensorBarometric vessel materials of construction")]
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
                if (materialsOfConstruction != value)
                {
                    this.RaisePropertyChangingEvent("MaterialsOfConstruction", true);
                    materialsOfConstruction = value;
                    this.RaisePropertyChangedEvent("MaterialsOfConstruction", true);
                }
            }
        }
        /// <summary>
        /// Change-only pattern with events named "Temperature".
        /// </summary>
        [Category("Operating Conditions")]
		[Description("CondensorBarometric Temperature" )]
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
                if( temperature != value )
                {
                    this.RaisePropertyChangingEvent( "Temperature", true );
                    temperature = value;
                    this.RaisePropertyChangedEvent( "Temperature", true );
                }
            }
        }
        /// <summary>
        /// Change-only pattern with events named "Pressure".
        /// </summary>
        [Category("Operating Conditions")]
		[Description("CondensorBarometric Pressure" )]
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
                if( pressure != value )
                {
                    this.RaisePropertyChangingEvent( "Pressure", true );
                    pressure = value;
                    this.RaisePropertyChangedEvent( "Pressure", true );
                }
            }
        }
        /// <summary>
        /// Written to the XML export twice, once in the parameter list and once inside the energy
        /// balance list.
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
        /// <summary>
        /// The duty's rate and unit appear in the XML export and in the last column of
        /// EquipmentList.
        /// </summary>
        [Category("EnergyBalance")]
        [CycadElement]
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
                    RaisePropertyChangingEvent("HeatTransferDuty");
                    this.heatTransferDuty = value;
                    RaisePropertyChangedEvent("HeatTransferDuty");
                }
            }
        }

        /// <summary>
        /// Plain field access with no events; the value is neither saved nor cloned.
        /// </summary>
        [Browsable( false )]
        public Reaction ReactionSingle
        {
            get
            {
                return this.reactionSingle;
            }
            set
            {
                this.reactionSingle = value;
            }
        }

        #endregion

        #region Rendering

        /// <summary>
        /// Builds the vessel as one closed, filled outline: a top edge, two sides down to half a
        /// width above the bottom, and two straight lines meeting at the bottom centre. It then
        /// draws a feed line and a small arrow inside.
        /// </summary>
        protected override void DrawShape(IxdaLio.CycadDOM.IRenderEngine engine)
        {
            Point2D tLeft = new Point2D();
            tLeft.Y = BoundingRectangle.Top;
            tLeft.X = BoundingRectangle.Left;

            Point2D tRight = new Point2D();
            tRight.Y = BoundingRectangle.Top;
            tRight.X = BoundingRectangle.Right;

            Point2D bLeft = new Point2D();
            bLeft.Y = BoundingRectangle.Bottom;
            bLeft.X = BoundingRectangle.Left;

            Point2D bRight = new Point2D();
            bRight.Y = BoundingRectangle.Bottom;
            bRight.X = BoundingRectangle.Right;

            MeasurementUnit halfwidth = new MeasurementUnit();
            // Half the width sets where the sides stop, so the pointed bottom is as tall as half
            // the width.
            halfwidth = BoundingRectangle.Width / 2;

            MeasurementUnit oneeighthdiam = new MeasurementUnit();
            // An eighth of the height is the unit for the feed line and arrow.
            oneeighthdiam = BoundingRectangle.Height / 8;

            Point2D p1 = new Point2D();
            Point2D p2 = new Point2D();

            p1.Y = tLeft.Y;
            p1.X = tLeft.X;
            p2.Y = tRight.Y;
            p2.X = tRight.X;
            Line topLine = new Line(p1, p2);

            p1.X = tRight.X;
            p1.Y = tRight.Y;
            p2.X = tRight.X;
            // For example, with a 0.75 by 1.5 element, halfwidth is 0.375, so each side stops
            // 0.375 above the bottom edge.
            p2.Y = (bRight.Y - halfwidth);
            Line rightTop = new Line(p1, p2);

            p1.X = tRight.X;
            p1.Y = bRight.Y - halfwidth;
            p2.X = BoundingRectangle.Center.X;
            p2.Y = bRight.Y;
            // Despite the names, both bottom pieces are straight lines from the side ends to the
            // bottom centre.
            Line rightArc = new Line(p1, p2);

            p1.X = BoundingRectangle.Center.X;
            p1.Y = bRight.Y;
            p2.X = tLeft.X;
            p2.Y = bRight.Y - halfwidth;
            Line leftArc = new Line(p1, p2);

            p1.X = tLeft.X;
            p1.Y = bRight.Y - halfwidth;
            p2.X = tLeft.X;
            p2.Y = tRight.Y;
            Line leftTop = new Line(p1, p2);

            Polyspline StainTop = new Polyspline();
            StainTop.AddToTail(topLine);
            StainTop.AddToTail(rightTop);
            StainTop.AddToTail(rightArc);
            StainTop.AddToTail(leftArc);
            StainTop.AddToTail(leftTop);

            // Closing the figure before filling lets the fill cover the whole vessel shape.
            StainTop.CloseFigure(engine);

            // Fill first, then outline, so the outline is drawn over the fill.
            Rendering.FillGeometryPrimitive(engine, StainTop);
            Rendering.DrawGeometryPrimitive(engine, StainTop);

            using (Style SteamOutStyle = new Style())
            {             
                MeasurementUnit SteamOutLine = new MeasurementUnit(0.5, MeasurementUnitType.Millimeters);
                SteamOutStyle.OutlineProperties.Weight = new LineWeight(SteamOutLine);
                engine.Graphics.SetStyle(SteamOutStyle);
                // The feed line runs from the left or right edge to the centre, two eighths of the
                // height below the top; with a 1.5 height that is 0.375 below the top.
                if (this.vesselOrientation == eVesselOrientation2.Left)
                {
                    p1.X = tLeft.X;
                    p1.Y = tRight.Y + 2*oneeighthdiam;
                    p2.X = BoundingRectangle.Center.X;
                    p2.Y = tRight.Y + 2 * oneeighthdiam;
                }
                else
                {
                    p1.X = tRight.X;
                    p1.Y = tRight.Y + 2 * oneeighthdiam;
                    p2.X = BoundingRectangle.Center.X;
                    p2.Y = tRight.Y + 2 * oneeighthdiam;
                }

                Rendering.DrawLine(engine, p1, p2);
            }

            // Three lines from the centre point of the feed line form a small arrow. For a 1.5
            // height the eighth is 0.1875, so the stem is 0.140625 long and the two side strokes
            // end 0.121875 further on and 0.075 to each side.
            using (Style steamTop = new Style())
            {
                MeasurementUnit SteamOutLine = new MeasurementUnit(0.5, MeasurementUnitType.Millimeters);
                steamTop.OutlineProperties.Weight = new LineWeight(SteamOutLine);
                steamTop.OutlineProperties.DashStyle = LineDashStyle.Solid;
                engine.Graphics.SetStyle(steamTop);
                p1.Y = tRight.Y + 2*oneeighthdiam;
                p1.X = BoundingRectangle.Center.X;
                p2.Y = tRight.Y + 2 * oneeighthdiam + 0.75 * oneeighthdiam;
                p2.X = BoundingRectangle.Center.X;
                Line top = new Line(p1, p2);
                Rendering.DrawGeometryPrimitive(engine, top);

                p1.Y = tRight.Y + 2 * oneeighthdiam;
                p1.X = BoundingRectangle.Center.X;
                p2.Y = tRight.Y + 2 * oneeighthdiam + 0.65 * oneeighthdiam;
                p2.X = BoundingRectangle.Center.X + 0.4 * oneeighthdiam;
                Line boltleft = new Line(p1, p2);
                Rendering.DrawGeometryPrimitive(engine, boltleft);

                p1.Y = tRight.Y + 2 * oneeighthdiam;
                p1.X = BoundingRectangle.Center.X;
                p2.Y = tRight.Y + 2 * oneeighthdiam + 0.65 * oneeighthdiam;
                p2.X = BoundingRectangle.Center.X - 0.4 * oneeighthdiam;
                Line boltright = new Line(p1, p2);
                Rendering.DrawGeometryPrimitive(engine, boltright);
            }
        }

        /// <summary>
        /// Draws the tag only when it is neither "" nor a single space.
        /// </summary>
        protected override void DrawText(IRenderEngine engine)
        {
			if (equipmentTag != "" && equipmentTag != " ")
			{
				this.RotateTag(engine);
			}
        }

        /// <summary>
        /// Draws the tag text in a box centred on EquipmentTagControlPoint, using the element's
        /// font name, size and style, with an outline around the box. The graphics state is saved
        /// before the transform is set and restored afterwards, so later drawing is not affected.
        /// </summary>
        private void RotateTag(IRenderEngine engine)
        {
            using (Style renderStyle = new Style())
            {
                renderStyle.TextProperties.VerticalAlignment = VerticalAlignment.Top;
                renderStyle.TextProperties.HorizontalAlignment = StringAlignment.Near;
                renderStyle.OutlineProperties.Weight = LineWeight.Thin;

                using (Font font1 = new Font(this.Style.TextProperties.Font.Name, this.Style.TextProperties.Font.Size,
                    this.Style.TextProperties.Font.Style))
                {
                    renderStyle.TextProperties.Font = font1;
                    engine.Graphics.SetStyle(renderStyle);

                    IRenderGraphics graph = engine.Graphics;

                    ParagraphText paraText = new ParagraphText("", Rectangle2D.Empty);
                    paraText.Text = this.equipmentTag;

                    // The measured text size gives the box size; centring it means, for a tag
                    // point at (1, 2) and a 0.4 by 0.1 text, a box from (0.8, 1.95).
                    Size2D width = Rendering.MeasureString(engine, this.equipmentTag);
                    paraText.BoundingRectangle = new Rectangle2D(EquipmentTagControlPoint.X - width.Width / 2,
                            EquipmentTagControlPoint.Y - width.Height / 2, width.Width, width.Height);
                    
                    // The angle is zero, so the rotation about the box centre leaves the text
                    // unrotated.
                    Angle rotAngle = new Angle(0, AngleUnitType.Metric1);
                    IRenderGraphicsState oldState = graph.SaveState();

                    TransformOperationQueue opq = new TransformOperationQueue();

                    Point2D ctr = new Point2D();
                    if (paraText != null)
                    {
                        // The rotation centre is converted to page coordinates because the
                        // transform is applied to the page-space graphics.
                        ctr = CoordinateConverter.WorldToPage(this, paraText.BoundingRectangle.Center);
                    }

                    if (paraText == null)
                        return;
                    opq.Enqueue(new TransformRotate(rotAngle, ctr));

                    graph.Transform = opq.GetCompositeMatrix(graph.UnitType);

                    graph.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.5,
                        MeasurementUnitType.Millimeters));
                    // Text and box are converted from world to page coordinates before rendering;
                    // the fill renders the text and the outline draws the box at 0.5 mm.
                    CoordinateConverter.WorldToPage(this, paraText).RenderFill(graph);
                    CoordinateConverter.WorldToPage(this, paraText.BoundingRectangle).RenderOutline(graph);

                    graph.RestoreState(oldState);
                }
            }
		}
        #endregion

        /// <summary>
        /// Appends one ParameterList element to node holding the tag, type, volume, temperature,
        /// pressure and energy balance, a nested EnergyBalanceList with duty and heat loss, and
        /// then the reactions.
        /// </summary>
        public void XmlProcessUnit( XmlNode node, XmlDocument doc )
        {
            // create parameter node
            XmlElement propParameterList = node.OwnerDocument.CreateElement( "ParameterList" );

            // create Xml helper utility
            CycadXml cyXml = new CycadXml();

            // parameter node appendages
            cyXml.AppendXmlNode( propParameterList, "EquipmentTag", equipmentTag );
            // Uses the processType field, which holds the value last set, read from the archive,
            // or produced by a ProcessType get.
            cyXml.AppendXmlNode( propParameterList, "Type", processType );
            cyXml.AppendXmlParameterUtilNode( propParameterList, "Volume", this.Volume.Volume, this.Volume.Unit, Volume.VolumeLiquid );
            cyXml.AppendXmlParameterNode( propParameterList, "Temperature", this.Temperature.Temperature, this.Temperature.Unit );
            cyXml.AppendXmlParameterNode( propParameterList, "Pressure", this.Pressure.Pressure, this.Pressure.Unit );
            cyXml.AppendXmlParameterNode(propParameterList, "Energy Balance", this.energyBalance.ToString(), "");
            // The nested list is filled before it is appended, so the energy balance appears both
            // here and directly under the parameter list.
            XmlElement propEnergyBalanceList = propParameterList.OwnerDocument.CreateElement("EnergyBalanceList");
            CycadXml ccyXml = new CycadXml();
            cyXml.AppendXmlParameterNode(propEnergyBalanceList, "Energy Balance", this.energyBalance.ToString(), "");
            cyXml.AppendXmlParameterNode(propEnergyBalanceList, "Heat Duty", this.heatTransferDuty.EnergyRate,
                this.heatTransferDuty.Unit);
            EnergyLoss tempLoss = new EnergyLoss();
            tempLoss.XmlHeatLoss(this.heatloss, propEnergyBalanceList);
            propParameterList.AppendChild(propEnergyBalanceList);
            
            // add reactions
            this.reactionExtList.XmlWriteReactions(propParameterList);

            node.AppendChild( propParameterList );
        }

        /// <summary>
        /// Writes one row starting one column to the right of col: type, volume, temperature,
        /// pressure, flow volume, design volume, materials, mass in, mass out, their difference and
        /// heat duty, eleven cells in all. The returned row is the row passed in.
        /// </summary>
        public int EquipmentList( int row, int col, SheetView shv )
        {
            int colInc = col;
            int rowInc = row;

            colInc++;
            // An empty equipment type is filled from processType and stays filled, so it is also
            // saved afterwards.
            if (equipmentType == "")
            {
                equipmentType = processType;
            }
            shv.Cells[rowInc, colInc].Text = equipmentType;

            colInc++;
            shv.Cells[rowInc, colInc].Text = this.Volume.Volume + ", " + this.Volume.Unit;

            colInc++;
            shv.Cells[rowInc, colInc].Text = this.Temperature.Temperature + ", " + this.Temperature.Unit;

            colInc++;
            shv.Cells[rowInc, colInc].Text = this.Pressure.Pressure + ", " + this.Pressure.Unit;

            colInc++;
            // Flow and design volumes come from the calculation helpers below, as fixed
            // two-decimal text with the stream volume unit.
            shv.Cells[rowInc, colInc].Text = this.VolumeToUnit();

            colInc++;
            shv.Cells[rowInc, colInc].Text = this.VolumeDesignToUnit();

            colInc++;
            shv.Cells[rowInc, colInc].Text = this.MaterialsOfConstruction.ToString();

            double InletFlow = 0.0;
            double OutletFlow = 0.0;

            NumberCellType numCell = new NumberCellType();
            numCell.DecimalPlaces = 4;

            colInc++;
            // Mass cells hold numbers with four decimal places rather than text.
            InletFlow = this.MassToUnit();
            shv.Cells[rowInc, colInc].Value = this.MassToUnit();
            shv.Cells[rowInc, colInc].CellType = numCell;

            colInc++;
            OutletFlow = this.MassFromUnit();
            shv.Cells[rowInc, colInc].Value = OutletFlow;
            shv.Cells[rowInc, colInc].CellType = numCell;

            colInc++;
            // Outlet minus inlet, so 9.5 out against 10.0 in shows -0.5.
            shv.Cells[rowInc, colInc].Value = OutletFlow - InletFlow;
            shv.Cells[rowInc, colInc].CellType = numCell;

            colInc++;
            shv.Cells[rowInc, colInc].Text = this.heatTransferDuty.EnergyRate + " " + this.heatTransferDuty.Unit;

            return rowInc;
        }

        /// <summary>
        /// Each helper creates a new MassAndEnergyFlowsProcessUnit and passes this element to it.
        /// </summary>
        private double MassToUnit()
        {
            MassAndEnergyFlowsProcessUnit MP1 = new MassAndEnergyFlowsProcessUnit();
            return MP1.MassToUnit(this);
        }

        private double MassFromUnit()
        {
            MassAndEnergyFlowsProcessUnit MP1 = new MassAndEnergyFlowsProcessUnit();
            return MP1.MassFromUnit(this);
        }

        /// <summary>
        /// Builds the format "{0:f2}", so a volume of 12.3456 becomes "12.35" followed by ", " and
        /// the unit.
        /// </summary>
        private string VolumeToUnit()
        {
            MassAndEnergyFlowsProcessUnit MP1 = new MassAndEnergyFlowsProcessUnit();
            int n = 2;
            string df = "{0:f" + n.ToString() + "}";

            double f1 = MP1.VolumeToUnit(this);

            string unit = MP1.ProcessStreamVolumeUnits();

            return string.Format(df, f1) + ", " + unit;
        }

        /// <summary>
        /// Same formatting as VolumeToUnit, applied to the design volume.
        /// </summary>
        private string VolumeDesignToUnit()
        {
            MassAndEnergyFlowsProcessUnit MP1 = new MassAndEnergyFlowsProcessUnit();
            int n = 2;
            string df = "{0:f" + n.ToString() + "}";

            double f1 = MP1.VolumeDesignToUnit(this);

            string unit = MP1.ProcessStreamVolumeUnits();

            return string.Format(df, f1) + ", " + unit;
        }

        /// <summary>
        /// Writes a block of labels in column 1, values in column 3 and units in column 4, starting
        /// two rows below row. For example, with row 10: Equipment at 12, Type 13, Number of units
        /// 14, Volume 15, Materials 16, Operating Conditions 18, Temperature 19, Pressure 20, Mass
        /// Balance 22.
        /// </summary>
        public int ProcessDesignCriteria( int row, SheetView pdc )
        {
            int rowInc = 0;

            rowInc = row;
            rowInc++;
            rowInc++;
            pdc.Cells[ rowInc, 1 ].Font = new Font( "Segoe UI", 8, FontStyle.Underline );
            pdc.Cells[ rowInc, 1 ].Text = "Equipment";

            rowInc++;
            pdc.Cells[ rowInc, 1 ].Text = "Type";
            // Same empty-type fallback as EquipmentList, with the same lasting change to
            // equipmentType.
            if (equipmentType == "")
            {
                equipmentType = processType;
            }
            pdc.Cells[rowInc, 3].Text = equipmentType;
            
            rowInc++;
            pdc.Cells[rowInc, 1].Text = "Number of units";
            pdc.Cells[ rowInc, 3 ].Text = numberOf.ToString( );

            rowInc++;
            pdc.Cells[ rowInc, 1 ].Text = "Volume";
            pdc.Cells[ rowInc, 3 ].Text = this.Volume.Volume;
            pdc.Cells[ rowInc, 4 ].Text = this.Volume.Unit;

            rowInc++;
            pdc.Cells[ rowInc, 1 ].Text = "Materials Of Construction";
            pdc.Cells[ rowInc, 3 ].Text = this.materialsOfConstruction.ToString( );

            rowInc++;
            rowInc++;
            pdc.Cells[ rowInc, 1 ].Font = new Font( "Segoe UI", 8, FontStyle.Underline );
            pdc.Cells[ rowInc, 1 ].Text = "Operating Conditions";

            rowInc++;
            pdc.Cells[ rowInc, 1 ].Text = "Temperature";
            pdc.Cells[ rowInc, 3 ].Text = this.Temperature.Temperature;
            pdc.Cells[ rowInc, 4 ].Text = this.Temperature.Unit;

            rowInc++;
            pdc.Cells[ rowInc, 1 ].Text = "Pressure";
            pdc.Cells[ rowInc, 3 ].Text = this.Pressure.Pressure;
            pdc.Cells[ rowInc, 4 ].Text = this.Pressure.Unit;

            rowInc++;
            rowInc++;
            pdc.Cells[ rowInc, 1 ].Font = new Font( "Segoe UI", 8, FontStyle.Underline );
            pdc.Cells[ rowInc, 1 ].Text = "Mass Balance";

            // Right-aligns columns 3 and 4 from the starting row through the Mass Balance heading,
            // rows 10 to 22 in the example.
            for ( int counter = row; counter <= rowInc; counter++ )
            {
                pdc.Cells[ counter, 3 ].HorizontalAlignment = CellHorizontalAlignment.Right;
                pdc.Cells[ counter, 4 ].HorizontalAlignment = CellHorizontalAlignment.Right;
            }

            Reaction react = new Reaction();
            // The reaction list writes its rows after the Mass Balance heading and returns its
            // last row; one more row is added before returning.
            rowInc = reactionExtList.WriteReactionsPDC( rowInc, pdc, this.reactionExtList.ReactionList );

            rowInc++;
            return rowInc;
        }

        #region Hide Text Change Dialog

        /// <summary>
        /// Returning false keeps the element's text from being edited in place; the drawn text
        /// comes from EquipmentTag.
        /// </summary>
        public override bool CanEditText()
        {
            return false;
        }

        #endregion
    }
}
