/*
 * Links a measurement taken at one stream or unit to a design variable set at another stream or
 * unit, and holds the limits, tolerance, step, iteration count, solver choice and PID constants
 * that go with them. Connection handlers (OnConnected, OnConnectedToPlugPoint,
 * GetConnectedDesignPoints) fill the measurement and design fields from whatever is glued to the
 * north Measurement input and the south Design output. The archive methods save and load those
 * fields in one fixed, versioned order. XmlDesignBlock exports them as two parameter lists, after
 * resolving stream IDs against the page's own streams and the streams linked from other pages.
 * Drawing renders a rectangle with an F in it and, when a description is set, a small captioned
 * box below the element.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.CycadDOM.Design;
using IxdaLio.Serialization;
using System.Windows.Forms;
using System.Xml;

namespace DorvoTec
{
	/// <summary>
	/// Flowsheet designer element that adjusts a design variable to meet a measured target.
	/// </summary>
	[Description("FlowsheetDesigner")]
    [CustomElementType("FlowsheetDesigner", "Morgan", "Steady State", "Common")]
    [CycadElement("DesignBlock")]
    [TypeConverter(typeof(CycadElementTypeConverter))]
    public class DesignBlock : Custom2DElement, IFlowsheetDesigner
    {
        #region Constructor
        /// <summary>
        /// Gives a new block a 0.75 pt MediumOrchid outline and a design variable of Flow in t/hr.
        /// The archive constructor below calls only base(archive), so this body does not run on
        /// load and the design variable comes from the archive instead.
        /// </summary>
        public DesignBlock()
        {
			MeasurementUnit penWidth = new MeasurementUnit(0.75,MeasurementUnitType.Point);
			Style.OutlineProperties.Weight = new LineWeight(penWidth);
			Style.OutlineProperties.Color = System.Drawing.Color.MediumOrchid;
			this.designVariable.Variable ="Flow";
			this.designVariable.Unit ="t/hr";
        }
        #endregion

        #region Deserialization/Serialization

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="archive"></param>
        [Description("Constructor.")]
        protected DesignBlock( StructuredDeserializationArchive archive ) : base( archive ) { }

        /// <summary>
        /// Serializes the object info part for the element.
        /// </summary>
        /// <param name="archive"></param>
        [Description("Serializes the object info part for the element.")]
        protected override void SerializeObjectInfo( StructuredSerializationArchive archive )
        {
            // The base part is written first and DeserializeObjectInfo reads it first, so the two
            // overrides must stay in step.
            base.SerializeObjectInfo( archive );
            // Every save is stamped 2.0.0.8. DeserializeObjectInfo gates each field added after
            // the first layout on this number, so a newly appended field needs a higher version
            // here and a matching gated read there.
            archive.WriteVersion(2, 0, 0, 8);

			// Fields are written by position only, with no names. The reader depends on this exact
			// order, so reordering, inserting or removing a write breaks every saved file unless
			// the reads change the same way.
			archive.Write( measurementPoint );
			archive.Write( measurementPointID );
			archive.Write( measurementPointType );
			archive.WriteObject( measurementVariable );
			archive.Write( designPoint );
			archive.Write( designPointID );
			archive.Write( designPointType );
			archive.WriteObject( designVariable );
			archive.Write( designValue );
			archive.Write( designMax );
			archive.Write( designMin );
			archive.Write( designTolerance );
			archive.Write( compProperty );
			archive.Write( designBlockOn );
			archive.Write( maximumiterations );
			archive.Write( designBlockDescription );// Class String
            archive.Write(designBlockID);
			// Enums are stored as their integer values and cast back on read, so renumbering
			// members of eConvergenceMethodsRoots or eDesignLocation changes what older files load
			// as.
			archive.Write((int)convergenceMethod );
			archive.Write( measurementPointTag );// Class String
			archive.Write( designPointTag );// Class String
			archive.Write( designStep );// Class Double
			archive.Write( order );// Class Int
			archive.Write( (int) calculationLocation );
			archive.WriteObject( dmax );// Class ValueAndUnit
			archive.WriteObject( dmin );// Class ValueAndUnit
			archive.Write( designInterval );// Class Int
			archive.WriteObject( designFailValue );// Class ValueAndUnit
			// The three PID constants come last and are read back only for files stamped above
			// 2.0.0.7.
			archive.Write( propConstant );
			archive.Write( intConstant );
			archive.Write( derConstant );

		}

        /// <summary>
        /// Deserializes the object info part for the element.
        /// </summary>
        /// <param name="archive"></param>
        [Description("Deserializes the object info part for the element.")]
        protected override void DeserializeObjectInfo( StructuredDeserializationArchive archive )
        {
            base.DeserializeObjectInfo( archive );
            // This is the version stored in the archive. Each gated block below reads only the
            // fields that version was written with, and any field it skips keeps its initializer
            // default.
            int version = archive.ReadVersion(2, 0, 0, 8);
            measurementPoint = archive.ReadString();
            measurementPointID = archive.ReadString();
            measurementPointType = archive.ReadString();
            // The as cast leaves the field null if the stored object is of another type.
            measurementVariable = archive.ReadObject() as VariableValueAndUnit;
            designPoint = archive.ReadString();
            designPointID = archive.ReadString();
            designPointType = archive.ReadString();
            designVariable = archive.ReadObject() as DesignValueAndUnit;
            designValue = archive.ReadString();
            designMax = archive.ReadString();
            designMin = archive.ReadString();
            designTolerance = archive.ReadString();
            compProperty = archive.ReadString();
            designBlockOn = archive.ReadBoolean();
            maximumiterations = archive.ReadInt32();
            designBlockDescription = archive.ReadString();  // Class String
            if (version > DottedVersion.BuildVersion(1, 0, 0, 0))
            {
                designBlockID = archive.ReadInt32();
            }
            if (version > DottedVersion.BuildVersion(1, 0, 0, 1))
            {
                // The value is stored as an int and narrowed to short before the enum cast.
                convergenceMethod = (eConvergenceMethodsRoots)((short)archive.ReadInt32());
            }
            if (version > DottedVersion.BuildVersion(1, 0, 0, 2))
            {
                measurementPointTag = archive.ReadString();  // Class String
                designPointTag = archive.ReadString();  // Class String
                designStep = archive.ReadDouble();  // Class Double
                order = archive.ReadInt32();  // Class Int
            }
            if (version > DottedVersion.BuildVersion(1, 0, 0, 3))
            {
                calculationLocation = (eDesignLocation)archive.ReadInt32();
            }
            if (version > DottedVersion.BuildVersion(1, 0, 0, 4))
            {
                dmax = archive.ReadObject() as ValueAndUnit;  // Class ValueAndUnit
                dmin = archive.ReadObject() as ValueAndUnit;  // Class ValueAndUnit
            }
            if (version > DottedVersion.BuildVersion(2, 0, 0, 5))
            {
                designInterval = archive.ReadInt32();  // Class Int
            }
            if (version > DottedVersion.BuildVersion(2, 0, 0, 6))
            {
                designFailValue = archive.ReadObject() as ValueAndUnit;  // Class ValueAndUnit
            }
            if (version > DottedVersion.BuildVersion(2, 0, 0, 7))
            {
                propConstant = archive.ReadDouble();
                intConstant = archive.ReadDouble();
                derConstant = archive.ReadDouble();
            }
		}

        #endregion

        #region Explicit implementation of blocks used by the base class

        #region General Block Properties
        [Category("Appearance")]
        [Description("Visibility")]
        [Hookable(true)]
		[Recordable(true)]
        [InvalidateOnChanged(true)]
        [MergableProperty(false)]
        [CycadElement()]
		/// <include file='CTDInclude.xml' path='CTDInclude/DrawingElement/specProp[@name="Visible"]/doc/*' />
		public new bool Visible {
            get
            {
                return base.Visible;
            }
            set
            {
                // The events and the repaint happen only on an actual change, so setting the
                // current value raises nothing.
                if( base.Visible != value ) 
                {
                    // The changing event is raised before the base value is updated, and the
                    // changed event only after the repaint has been requested.
                    RaisePropertyChangingEvent( "Visible", false );
                    base.Visible = value;
                    Invalidate();
                    RaisePropertyChangedEvent( "Visible", false );
                }
            }
        }

        [Category("Appearance")]
        [Description("Style")]
        [CycadElement()]
        public new Style Style
        {
            get
            {
                return base.Style;
            }
            set
            {
                if( Style != value ) 
                {
                    RaisePropertyChangingEvent( "Style", true );
                    base.Style = value;
                    Invalidate();
                    RaisePropertyChangedEvent( "Style", true );
                }
            }
        }
        [Category("Appearance")]
        [Description("Set the layer to which this drawing element belongs.")]
        [CycadElement()]
        public new ElementLayerCollection Layers {
            // There is no setter: the layer collection is edited in place, never replaced.
            get { return base.Layers; }
        }
        [Category("Appearance")]
        [Description("Size")]
        [CycadElement()]
        public new Size2D Size
        {
            get
            {
                return base.Size;
            }
            set
            {
                if( base.Size != value ) 
                {
                    RaisePropertyChangingEvent( "Size", false );
                    base.Size = value;
                    Invalidate();
                    RaisePropertyChangedEvent( "Size", false );
                }
            }
        }


        [Category("Appearance")]
        [Description("Opacity")]
        [CycadElement()]
        public new float Opacity
        {
            get
            {
                return base.Opacity;
            }
            set
            {
                if( base.Opacity != value ) 
                {
                    // Same pattern as Visible: a changing event, the assignment, a repaint, then a
                    // changed event, all skipped when the value is equal.
                    this.RaisePropertyChangingEvent( "Opacity", false );
                    base.Opacity = value;
                    Invalidate();
                    this.RaisePropertyChangedEvent( "Opacity", false );
                }
            }
        }
        #endregion
		
		#region Spec block properties

		#region Location

		[Category("Appearance")]
		[Description("Pinpoint")]
		[CycadElement()]
		/// <include file='CTDInclude.xml' path='CTDInclude/DrawingElement/specProp[@name="PinPoint"]/doc/*' />
		public new ElementPinPoint PinPoint
		{
			get
			{
				return base.PinPoint;
			}
			set
			{
				if( base.PinPoint != value ) 
				{
					RaisePropertyChangingEvent( "Pinpoint", false );
					base.PinPoint = value;
					Invalidate();
					RaisePropertyChangedEvent( "Pinpoint", false );
				}
			}
		}

		[Browsable( false )]
		public ArrayList ComponentsList {
			get { return componentsList; } 
			set {
				// The same list object is handed to both the measurement and the design variable,
				// so their component choices follow this block's list. A null variable is skipped.
				// OnAddToDiagram walks this list, so it must not be null when the block is added.
				componentsList = value;
				if ( this.measurementVariable!=null)
				this.measurementVariable.ComponentList = value;
				if ( this.designVariable!=null)
				this.designVariable.ComponentList = value;
			}
		}
		
		[Browsable( false )]
		public ArrayList SelectedList
		{
			get {if( this.selectedList!=null )return this.selectedList;return null;}
			set
			{
				// Unlike ComponentsList, a different list here raises Selected changing and
				// changed events. Assigning the same list raises none.
				if( this.selectedList != value ) {
					RaisePropertyChangingEvent( "Selected", true );
					this.selectedList = value;
					RaisePropertyChangedEvent( "Selected", true );
				}
			}
		}

		#endregion

		#region Behaviour
		
		[Category("Designer")]
		[Description("Switch the Designer on or off")]
        [CycadElement()]
		public bool DesignBlockActive 
		{
			get{ return designBlockOn;}
			set
			{
				// This is a plain assignment with no change events and no repaint, unlike the
				// appearance properties above. The other Designer, Measurement and Design setters
				// below follow the same pattern.
				if ( this.designBlockOn!=value)this.designBlockOn = value;
			}
		}

		[Category("Designer")]
		[Description("Location of the calculation of the FlowSheet Designer. Outside means that the recycles have converged before calcuation of the Designer, Inside means that the Designer is calculated each iteration of the calculation of the process units, and Both means that both options are used.")]
        [CycadElement()]
		public eDesignLocation CalculationLocation 
		{
			get { return this.calculationLocation; }
			// calculationLocation has no initializer, so a new block starts at the enum's zero
			// value until it is set or loaded.
			set { if (this.calculationLocation!=value) this.calculationLocation=value;}
		}

		[Category("Designer")]
		[Description("Choose the solution method for the Designer")]
        [CycadElement()]
		public eConvergenceMethodsRoots ConvergenceMethod 
		{
			get {
				return convergenceMethod;}
			set {
				if (this.convergenceMethod!=value) convergenceMethod=value;}
		}

		[Category("Designer")]
		[Description("The calculation order of the UnitDesigner.")]
        [CycadElement()]
		public int Order 
		{
			get {return this.order;}
			// New blocks start with order -1. The value is archived and exported as Order.
			set{ if (this.order!=value) this.order=value;}
		}

		[Category("Designer")]
		[Description("Description of the design action")]
        [CycadElement()]
		[Editor( typeof( MultilineTextEditor ), typeof( UITypeEditor ) )]
		public string DesignBlockDescription
		{
			get{ return designBlockDescription;}
			set
			{
				// Invalidate runs below even when the text is unchanged, so the caption drawn by
				// DrawTag is always refreshed.
				if( this.designBlockDescription != value )this.designBlockDescription = value;
				Invalidate();
			}
		}

        [Category("Designer")]
        [Description("Designer identification number")]
        [CycadElement()]
        [ReadOnly(true)]
        public int DesignBlockID
        {
            get { return designBlockID; }
            set
            {
                // The grid shows this as read-only, but code can still set it. The value is
                // archived as a plain int.
                if (designBlockID != value) designBlockID = value;
            }
        }

        [Category("Designer")]
        [Description("Gain constant for PID-mode")]
        [CycadElement()]
        public double PIDControllerGainConstant
        {
            get { return propConstant; }
            set
            {
                // XmlDesignBlock exports this as Proportional Constant, and the next two as
                // Integral Time Constant and Derivative Time Constant.
                if (propConstant != value) propConstant = value;
            }
        }

        [Category("Designer")]
        [Description("Integral time constant for PID-mode")]
        [CycadElement()]
        public double PIDIntegralTimeConstant
        {
            get { return intConstant; }
            set
            {
                if (intConstant != value) intConstant = value;
            }
        }

        [Category("Designer")]
        [Description("Derivative time constant for PID-mode")]
        [CycadElement()]
        public double PIDDerivativeTimeConstant
        {
            get { return derConstant; }
            set
            {
                if (derConstant != value) derConstant = value;
            }
        }


        #endregion

		#region Input
		[Category("Measurement")]
		[Description("Stream or unit where data is collected")]
        [CycadElement()]
		public string MeasurementPoint 
		{
			get{ return measurementPoint;}
			set
			{
				if ( this.measurementPoint!=value)this.measurementPoint = value;			}
		}

		[Category("Measurement")]
		[Description("Unique identifier for stream or unit where data is collected")]
        [CycadElement()]
		public string MeasurementPointID 
		{
			get{ return measurementPointID;}
			set
			{
				if ( this.measurementPointID!=value)this.measurementPointID = value;			}
		}

		[Category("Measurement")]
		[Description("Tag of stream or unit where data is collected")]
        [CycadElement()]
        [ReadOnly( true )]
        public string MeasurementPointTag
		{
			get{ return measurementPointTag;}
			set
			{
				// The grid shows this as read-only. It is filled by the connection handlers from
				// the unit's EquipmentTag or the stream's ProcessStreamTag.
				if ( this.measurementPointTag!=value)this.measurementPointTag = value;			
			}
		}

		[Category("Design")]
		[Description("Tag of stream or unit where design action is implemented.")]
        [CycadElement()]
        [ReadOnly( true )]
        public string DesignPointTag
		{
			get{ return designPointTag;}
			set
			{
				if ( this.designPointTag!=value)this.designPointTag = value;			
			}
		}

		[Category("Measurement")]
		[Description("Type of stream or unit where data is collected")]
        [CycadElement()]
		public string MeasurementPointType 
		{
			get{ return measurementPointType;}
			set
			{
				if ( this.measurementPointType!=value)this.measurementPointType = value;			}
		}

		[Category("Measurement")]
		[Description("Information on measurement that is collected")]
        [CycadElement()]
		public VariableValueAndUnit MeasurementVariable 
		{
			get{ return measurementVariable;}
			set
			{
				// The object is replaced by OnConnected and OnConnectedToPlugPoint only in its
				// Variable, Unit and Component; the object itself is kept there.
				if ( this.measurementVariable!=value)this.measurementVariable = value;
			}
		}

		[Category("Measurement")]
		[Description("Value of the measurement variable")]
        [CycadElement()]
        [ReadOnly( true )]
        public string MeasurementValue
		{
			get{ return measurementValue;}
			set
			{
				// measurementValue is neither archived nor exported by XmlDesignBlock, so it
				// starts empty after every load.
				if ( this.measurementValue!=value)this.measurementValue = value;
			}
		}
		#endregion
		#region Output
		[Category("Design")]
        [CycadElement()]
		[Description("Sets the variable for design action.")]
		public DesignValueAndUnit DesignVariable 
		{
            get 
            { 
                // Every read points the design variable's Owner at this block, including after
                // OnConnected or a clone has put a different object in designVariable.
                designVariable.Owner = this;
                return designVariable; 
            }
 			set
			{
				if (this.designVariable !=value)this.designVariable = value;
			}
		}

		[Category("Design")]
        [CycadElement()]
		[Description("Sets the maximum number of iterations for the design block.")]
		public int MaximumIterations 
		{
			get{return maximumiterations;}
			set
			{
				// New blocks allow 10 iterations. XmlDesignBlock exports this in the measurement
				// list as MaximumIterations.
				if (this.maximumiterations!=value)this.maximumiterations = value;
			}
        }


        [Category("Designer")]
        [CycadElement()]
        [Description("Sets the number of intervals between calculation of the designer")]
        public int DesignInterval
        {
            get { return designInterval; }
            set
            {
                if (this.designInterval != value) this.designInterval = value;
            }
        }

		[Category("Design")]
        [CycadElement()]
		[Description("Sets the internal point where design action is taken.")]
		public string DesignPoint 
		{
			get{ return designPoint;}
			set 
			{
				// For a unit link OnConnected sets this to ProcessUnit. For a stream link
				// OnConnectedToPlugPoint sets it to the stream's description. XmlDesignBlock
				// branches on it.
				if (this.designPoint !=value)this.designPoint = value;
			}
		}

		[Category("Design")]
        [CycadElement()]
		[Description("Sets the internal ID where design action is taken.")]
		public string DesignPointID 
		{
			get{ return designPointID;}
			set 
			{
				// The ID is kept as text. The removal handlers and XmlDesignBlock parse it as an
				// integer.
				if (this.designPointID !=value)this.designPointID = value;
			}
		}
		
		[Category("Design")]
        [CycadElement()]
		[Description("Sets the type of operation where design action is taken.")]
		public string DesignPointType 
		{
			get{ return designPointType;}
			set 
			{
				// For units this holds the second dot-separated part of the unit's ToString text.
				// For streams it holds ProcessStream.
				if (this.designPointType !=value)this.designPointType = value;
			}
        }


        [Category("Design")]
        [CycadElement()]
        [ReadOnly( true )]
        [Description("Displays the value of the design variable.")]
        public string DesignValue
        {
            get { return designValue; }
            set
            {
                // XmlDesignBlock exports this through the property as DesignPointVariableValue.
                if (this.designValue != value) this.designValue = value;
            }
        }

		[Category("Design")]
        [CycadElement()]
		[Description("Sets the maximum value of the design variable.")]
		public ValueAndUnit DesignMax 
		{
            // Each read resets Owner and copies the Variable name from designVariable, so the
            // limit always carries the current design variable's name, even after OnConnected
            // swaps designVariable.
            get { dmax.Owner = this; dmax.Variable = designVariable.Variable; return this.dmax; }
			set 
			{
				// The Owner and Variable sync below runs even when the same object is assigned
				// again.
				if (this.dmax !=value)this.dmax=value;
                dmax.Owner = this;
                dmax.Variable = designVariable.Variable;
            }
		}

		[Category("Design")]
        [CycadElement()]
		[Description("Sets the minimum value of the design variable.")]
		public ValueAndUnit DesignMin 
		{
			get{ dmin.Owner = this; dmin.Variable = designVariable.Variable; return dmin;}
			set 
			{
				// Same sync as DesignMax. The minimum is exported with its own unit as
				// DesignPointVariableMin.
				if (this.dmin !=value)this.dmin=value;
                dmin.Owner = this;
                dmin.Variable = designVariable.Variable;
            }
		}

		[Category("Design")]
		[Description("Sets the maximum value of the step that the designer can take in the design variable. Expressed as a fraction of the difference between the design maximum and minimum values.")]
        [CycadElement()]
		public double DesignStep 
		{
			get {return designStep;}
			set 
			{
				if ( this.designStep!=value)
				{
					// The step is archived and exported as DesignPointVariableStep. The default of
					// 1 is the whole max-to-min range under the fraction reading in the
					// description.
					designStep = value;
				}
			}
		}

		[Category("Design")]
		[Description("Fail value of the design variable")]
        [CycadElement()]
		public ValueAndUnit DesignFail 
		{
			get {designFailValue.Owner = this; designFailValue.Variable = designVariable.Variable; return this.designFailValue;}
			set 
			{
				// The fail value gets the same Owner and Variable sync as the limits, and is
				// exported with its unit as DesignPointFailValue.
				if (this.designFailValue !=value)this.designFailValue=value;
                designFailValue.Owner = this;
                designFailValue.Variable = designVariable.Variable;
            }
		}

		[Category("Design")]
        [CycadElement()]
		[Description("The tolerance sets the minimum difference between the desired value and the calculated value.")]
		public string DesignTolerance 
		{
			get{return designTolerance;}
			set
			{
				// The tolerance stays text (default 0.0001) and is exported exactly as typed.
				if ( this.designTolerance!=value)this.designTolerance=value;
			}
		}

		#endregion
        #endregion
        #endregion

        #region DrawingElement settings.
        /// <include file='CTDInclude.xml' path='CTDInclude/DrawingElement/specProp[@name="VisibleInTOC"]/doc/*' />
        [Browsable( false )]
        public override string FriendlyTypeName
        {
            get
            {
                // This matches the name used in the Description and CustomElementType attributes
                // on the class.
                return "FlowsheetDesigner";
            }
        }
        /// <include file='CTDInclude.xml' path='CTDInclude/DrawingElement/specProp[@name="Description"]/doc/*' />
        [Browsable( false )]
        public override string Description
        {
            get
            {
                return "Use a FlowsheetDesigner to constrain the solution.";
            }
        }
        #endregion
        #region Public accessory functions
        /// <summary>
        /// Keeps stored stream IDs in step after a stream is removed. Any measurement or design ID
        /// at or above the removed number moves down by one. For example, with removed 3, ID 5
        /// becomes 4 and ID 3 becomes 2, while ID 2 stays. int.Parse throws if a stream-typed point
        /// holds an empty or non-integer ID.
        /// </summary>
        public void ProcessStreamRemoved( int removed )
		{
			int j;
			if (this.measurementPointType=="ProcessStream")
			{
				j = int.Parse(this.measurementPointID);
				if(j>=removed)
				{
					j--;
					measurementPointID = j.ToString();
				}
			}
			if (this.designPointType=="ProcessStream")
			{
				j = int.Parse(this.designPointID);
				if(j>=removed)
				{
					j--;
					designPointID = j.ToString();
				}
			}
		}

		/// <summary>
		/// Applies the same downward shift as ProcessStreamRemoved, but only to IDs tagged as
		/// process units.
		/// </summary>
		public void ProcessUnitRemoved( int removed )
		{
			int j;
			if (this.measurementPointType=="ProcessUnit")
			{
				j = int.Parse(this.measurementPointID);
				if(j>=removed)
				{
					j--;
					measurementPointID = j.ToString();
				}
			}
			// On the design side the category is held in designPoint, which OnConnected sets to
			// ProcessUnit. designPointType holds the unit's class name instead.
			if (this.designPoint=="ProcessUnit")
			{
				j = int.Parse(this.designPointID);
				if(j>=removed)
				{
					j--;
					designPointID = j.ToString();
				}
			}
		}

		public void UpdateDesignBlock()
		{
			SimpleElementCollection connectedElements = new SimpleElementCollection();
			SimpleElementCollection connectedMeasureElt = new SimpleElementCollection();
			connectedElements = this.GetConnectedElements( ConnectionFlow.Input, true );
			connectedMeasureElt = this.GetConnectedElements( ConnectionFlow.Output, true );
		}

        /// <summary>
        /// Appends a MeasurementParameterList node and a DesignParameterList node to the given
        /// node. It returns false, appending nothing, when a non-stream point ID is not an integer
        /// or a stream point has no ID.
        /// psList holds the page's streams and psListLinked holds streams linked from other pages.
        /// </summary>
        public bool XmlDesignBlock(XmlNode node, XmlDocument doc, ArrayList psList, ArrayList psListLinked)
		{
            // numb and id start at -1, which is also what the stream lookups return for an ID they
            // cannot find. A -1 in the export therefore marks an unresolved stream.
            bool returnValue = true;
            int numb = -1; // not linked to datastructure, but the array index in array
            int id = -1; // linked to datastructure
            string tag = "";
            // Both lists are created through node's own document and attached only at the end. An
            // early false return therefore leaves node untouched.
            XmlElement fdmlMeasureParam = node.OwnerDocument.CreateElement("MeasurementParameterList");
            XmlElement fdmlDesignParam = node.OwnerDocument.CreateElement("DesignParameterList");

            CycadXml cycadxml = new CycadXml();

            // Values go out through ToString, so the bool and the enums appear by name, for
            // example True or Brent.
            cycadxml.AppendXmlParameterNode(fdmlMeasureParam, "SwitchOnOff",
                designBlockOn.ToString(), "");

            cycadxml.AppendXmlParameterNode(fdmlMeasureParam, "Location",
                calculationLocation.ToString(), "");

            cycadxml.AppendXmlParameterNode(fdmlMeasureParam, "Convergence Method",
                convergenceMethod.ToString(), "");

            cycadxml.AppendXmlParameterNode(fdmlMeasureParam, "Order",
                order.ToString(), "");

            cycadxml.AppendXmlParameterNode(fdmlMeasureParam, "Description",
                designBlockDescription.ToString(), "");

            cycadxml.AppendXmlParameterNode(fdmlMeasureParam, "Proportional Constant",
                propConstant.ToString(), "");

            cycadxml.AppendXmlParameterNode(fdmlMeasureParam, "Integral Time Constant",
                intConstant.ToString(), "");

            cycadxml.AppendXmlParameterNode(fdmlMeasureParam, "Derivative Time Constant",
                derConstant.ToString(), "");

            cycadxml.AppendXmlParameterNode(fdmlMeasureParam, "MeasurementPoint",
                measurementPoint, "");

            // This tests measurementPoint, which holds a description, not measurementPointType.
            // The stream branch is taken only when that text equals "ProcessStream" and there is a
            // stream ID; a pasted block has the text but no ID, so, like a block measuring
            // nothing, it fails the TryParse of the other branch and is left out.
            if (measurementPoint == "ProcessStream" && measurementPointID != "")
            {
                // For a stream, numb is its ProcessStreamNumber and id is the primary stream ID
                // from matchIDwithID. tag is looked up only in the page's own list, so it is empty
                // for a stream found only among linked ones.
                numb = this.matchIDwithNumber(int.Parse(measurementPointID), psList, psListLinked);
                tag = this.matchIDwithTag(int.Parse(measurementPointID), psList, psListLinked);
                id = this.matchIDwithID(int.Parse(measurementPointID), psList, psListLinked);
            }
            else
            {
                // For a unit the ID text serves as number, ID and tag alike. For example, "7"
                // exports 7, 7 and "7".
                int balanceBlockID = 0;
                if (int.TryParse(measurementPointID, out balanceBlockID))
                {
                    numb = balanceBlockID;
                    id = balanceBlockID;
                }
                else
                {
                    returnValue = false;
                    return returnValue;
                }
                tag = measurementPointID;
            }

            cycadxml.AppendXmlParameterNode(fdmlMeasureParam, "MeasurementPointNum",
            	numb.ToString(), "");

            cycadxml.AppendXmlParameterNode(fdmlMeasureParam, "MeasurementPointId",
            	id.ToString(), "");

            cycadxml.AppendXmlParameterNode(fdmlMeasureParam, "MeasurementPointTag",
            	tag, "");

            cycadxml.AppendXmlParameterNode(fdmlMeasureParam, "MeasurementPointType",
            	measurementPointType, "");

            cycadxml.AppendXmlParameterNode(fdmlMeasureParam, "MeasurementVariable",
            	measurementVariable.Variable, "");

            cycadxml.AppendXmlParameterNode(fdmlMeasureParam, "MeasurementVariableUnit",
            	measurementVariable.Unit, "");

            cycadxml.AppendXmlParameterNode(fdmlMeasureParam, "MeasurementVariableValue",
            	measurementVariable.Value, "");

            cycadxml.AppendXmlParameterNode(fdmlMeasureParam, "MaximumIterations",
               maximumiterations.ToString(), "");
			
			// Only these seven variable names export a MeasurementComponent entry. For Expression,
			// stream IDs inside the text are first mapped to their primary streams.
			if(measurementVariable.Variable =="Composition" || measurementVariable.Variable =="Utilization" || measurementVariable.Variable =="Expression" ||
				measurementVariable.Variable =="Element Composition" || measurementVariable.Variable =="Molar Flow Component" || measurementVariable.Variable =="Molar Flow Element" ||
				measurementVariable.Variable =="Flow Component")
			{
				if(measurementVariable.Variable =="Expression")
				{
					string exprr =  this.CheckForLinkedStreamsInExpression(measurementVariable.Component,psList,psListLinked);
					cycadxml.AppendXmlParameterNode(fdmlMeasureParam, "MeasurementComponent",exprr);
				}
				else
				{
					cycadxml.AppendXmlParameterNode(fdmlMeasureParam, "MeasurementComponent",
						measurementVariable.Component, "");
				}
			}
			
			//Output
            cycadxml.AppendXmlParameterNode(fdmlDesignParam, "DesignPoint",
            	designPoint, "");

            // numb and id still hold the measurement values at this point. They are overwritten on
            // every path that goes on.
            // A stream design point without its ID (a pasted block) is left out the same way.
            if( designPoint == "ProcessStream" && designPointID != "" )
            {
                // Unlike the measurement side, no tag is looked up for a design stream, and
                // DesignPointID is appended through the two-argument overload.
                numb = matchIDwithNumber(int.Parse(designPointID), psList, psListLinked);
                id = matchIDwithID(int.Parse(designPointID), psList, psListLinked);
            }
            else
            {
                int processUnitID = 0;
                if (int.TryParse(designPointID, out processUnitID))
                {
                    numb = processUnitID;
                    id = processUnitID;
                }
                else
                {
                    returnValue = false;
                    return returnValue;
                }
            }

            cycadxml.AppendXmlParameterNode(fdmlDesignParam, "DesignPointNum",
            	numb.ToString(), "");

            cycadxml.AppendXmlParameterNode(fdmlDesignParam, "DesignPointID", 
                id.ToString());

            cycadxml.AppendXmlParameterNode(fdmlDesignParam, "DesignPointType", 
            	designPointType, "");

            cycadxml.AppendXmlParameterNode(fdmlDesignParam, "DesignPointVariable", 
            	designVariable.Variable, "");

            cycadxml.AppendXmlParameterNode(fdmlDesignParam, "DesignPointVariableUnit", 
            	designVariable.Unit, "");

            cycadxml.AppendXmlParameterNode(fdmlDesignParam, "DesignPointVariableValue", 
            	DesignValue, "");

			if(designVariable.Variable == "Reaction" || measurementVariable.Variable =="Extent" || measurementVariable.Variable =="Extent")
				cycadxml.AppendXmlParameterNode(fdmlDesignParam, "Reaction", designVariable.Component, "");
			if(designVariable.Variable == "Separation" )
				cycadxml.AppendXmlParameterNode(fdmlDesignParam, "Component", designVariable.Component, "");


            // The limits and the fail value pass their own unit as the third argument, unlike the
            // unitless entries above.
            cycadxml.AppendXmlParameterNode(fdmlDesignParam, "DesignPointVariableMax",
            	dmax.Value, dmax.Unit);

            cycadxml.AppendXmlParameterNode(fdmlDesignParam, "DesignPointVariableMin",			
            	dmin.Value, dmin.Unit);

            cycadxml.AppendXmlParameterNode(fdmlDesignParam, "DesignPointVariableTolerance",
            	designTolerance, "");

            cycadxml.AppendXmlParameterNode(fdmlDesignParam, "DesignPointVariableStep",
            	designStep.ToString(), "");

            cycadxml.AppendXmlParameterNode(fdmlDesignParam, "DesignPointFailValue",
                designFailValue.Value, designFailValue.Unit);

            // The measurement list always comes before the design list under node.
            node.AppendChild(fdmlMeasureParam);
            node.AppendChild(fdmlDesignParam);

            return returnValue;
		}

		/// <summary>
		/// Searches the page's streams first, then the linked ones, and returns the
		/// ProcessStreamNumber of the first stream whose ID equals id. It returns -1 when neither
		/// list has it.
		/// </summary>
		private int matchIDwithNumber(int id, ArrayList psList,ArrayList psLinked)
		{
			bool match = false;
			foreach(ProcessStream ps in psList)
			{
				if(id ==ps.ProcessStreamID)
				{
					match = true;
					return ps.ProcessStreamNumber;
				}				
			}
			if(!match)
			{
				foreach(ProcessStream ps in psLinked)
				{
					if(id ==ps.ProcessStreamID)
					{
						match = true;
						return ps.ProcessStreamNumber;
					}				
				}
			}
			return -1;
		}

		/// <summary>
		/// Returns id unchanged when the stream is on this page. When the stream is found only
		/// among linked streams, the method returns the ID of the stream that a previous-page flag
		/// on this page links it to. For example, linked stream 12 with a flag linking it to 40
		/// gives 40. No list match, or no such flag, gives -1.
		/// </summary>
		private int matchIDwithID(int id, ArrayList psList,ArrayList psLinked)
		{
			bool match = false;
			foreach(ProcessStream ps in psList)
			{
				if(id ==ps.ProcessStreamID)
				{
					match = true;
					return ps.ProcessStreamID;
				}				
			}
			if(!match)
			{
				foreach(ProcessStream ps in psLinked)
				{
					if(id ==ps.ProcessStreamID)
					{
						match = true;
						break;
					}				
				}
			}
            // An alt. ps was used in the spec.
            if (match)
            {                
                // find the primary ps to map to
                foreach (Element elt in this.Page.Elements)
                {
                    // Only elements implementing IStreamFlagPrevPage are checked, and the first
                    // flag whose connected stream has this ID decides the result.
                    if (elt is IStreamFlagPrevPage)
                    {
                        if (((IStreamFlagPrevPage)elt).ConnectedProcessStream.ProcessStreamID == id)
                        {
                            return ((IStreamFlagPrevPage)elt).LinkedProcessStream.ProcessStreamID;
                        }
                    }
                }
            }
			return -1;
		}

		/// <summary>
		/// Rewrites stream IDs that follow each '{' to their primary IDs and leaves all other text
		/// as it is. Example: "a*{12,x}+{7,y}" splits into "a*", "12,x}+" and "7,y}". If 12 is a
		/// linked stream whose flag points to 40 and 7 is on this page, the result is
		/// "a*{40,x}+{7,y}". The text before the first brace is never scanned.
		/// </summary>
		private string CheckForLinkedStreamsInExpression(string expression,ArrayList psList,ArrayList psListLinked)
		{
			//strip out primary PS numbers from expression
			int i=0;
			string[] expr = expression.Split('{');
			i=1;
			while(i<expr.Length)
			{
				string[] innerIds = expr[i].Split(',');
				int Id=-1;
				// A part whose text before the first comma is not an integer is left alone. For
				// example, "{12}+2" gives "12}+2", which fails TryParse.
				if(Int32.TryParse(innerIds[0],out Id))
				{	
				    if(Id>-1)
					{
						// matchIDwithID returns the same ID for a stream on this page, so only
						// linked streams actually change.
						int InnerId = matchIDwithID(Id,psList,psListLinked);
						if(InnerId>-1)
						{
							// Only the ID is replaced; the rest of the segment is kept.
							expr[i] = InnerId.ToString()+expr[i].Substring(innerIds[0].Length);
						}
					}
				}
				i++;
			}
			string returnExpresion ="";
			// With no brace in the text, the expression comes back exactly as it was.
			if(expr.Length==1)
			{
				returnExpresion = expr[0];
			}
			else
			{
				i=0;
				while(i<expr.Length)
				{
					// Every segment after the first gets back the '{' that Split removed.
					returnExpresion+=(i>0?"{":"")+expr[i];
					i++;
				}
			}
			return returnExpresion;
		}

		/// <summary>
		/// Looks only in the page's own streams and returns the tag of the first stream with this
		/// ID. A stream that is only linked, or unknown, gives an empty string.
		/// </summary>
		private string matchIDwithTag(int id, ArrayList psList, ArrayList psLinked)
		{
			foreach(ProcessStream ps in psList)
			{
				if(id ==ps.ProcessStreamID)
				{
					return ps.ProcessStreamTagAndPosition.ProcessStreamTag;
				}				
			}
			return "";
		}
        #endregion
        #region Draw overrides

        /// <summary>
        /// Draws the block as one rectangle, then fills the letter F into the frame rectangle.
        /// </summary>
        protected override void DrawShape(IRenderEngine engine)
        {
            MeasurementUnit spacer;
            spacer = (this.BoundingRectangle.Right - this.BoundingRectangle.Left) / 2;
            Point2D startpoint;
            startpoint = new Point2D();
            startpoint.Y = this.BoundingRectangle.Top;
            startpoint.X = this.BoundingRectangle.Left;
            Point2D finishpoint;
            finishpoint = new Point2D();
            finishpoint.Y = this.BoundingRectangle.Top;
            finishpoint.X = this.BoundingRectangle.Right;
            Point2D mpointtop;
            mpointtop = new Point2D();
            mpointtop.Y = this.BoundingRectangle.Bottom;
            mpointtop.X = this.BoundingRectangle.Left;
            Point2D mpointbottom;
            mpointbottom = new Point2D();
            mpointbottom.Y = this.BoundingRectangle.Bottom;
            mpointbottom.X = this.BoundingRectangle.Right;

            // masterbar runs from the top-left corner to the bottom-right corner, so it covers the
            // bounding rectangle.
            Rectangle2D masterbar = new Rectangle2D(startpoint.X, startpoint.Y, finishpoint.X - startpoint.X, mpointtop.Y - startpoint.Y);
            Rectangle2D firstsubbar;
            firstsubbar = new Rectangle2D(startpoint.X, startpoint.Y - spacer / 2, finishpoint.X - startpoint.X, spacer);
            Rectangle2D secondsubbar;
            secondsubbar = new Rectangle2D(mpointtop.X, mpointtop.Y - spacer / 2, finishpoint.X - startpoint.X, spacer);

            Rendering.DrawRectangle(engine, masterbar);

            Point2D flow;
            flow = new Point2D();
            flow.Y = this.BoundingRectangle.Bottom;
            flow.X = (this.BoundingRectangle.Right - this.BoundingRectangle.Left) / 2 + this.BoundingRectangle.Left;

            Point2D conclose;
            conclose = new Point2D();
            conclose.Y = this.BoundingRectangle.Top;
            conclose.X = (this.BoundingRectangle.Right - this.BoundingRectangle.Left) / 2 + this.BoundingRectangle.Left;

            // The F is rendered straight through engine.Graphics rather than through the Rendering
            // helper used for the outline.
            ParagraphText config = new ParagraphText("F", Frame.FrameRectangle);
            config.RenderFill(engine.Graphics);

            return;

        }
        protected override void DrawText(IRenderEngine engine)
        {
            base.DrawText(engine);
            // A description of "" or a single space draws no caption. Any other text, including
            // longer runs of spaces, does.
            if (this.designBlockDescription !="" && this.designBlockDescription != " ")
            {
                this.DrawTag(engine);
            }
        }
        /// <summary>
        /// Draws the description centred under the element in a small outlined box, at 6 pt with
        /// the element's font name and style.
        /// </summary>
        private void DrawTag(IRenderEngine engine)
        {
            // The temporary Style and Font are disposed by the using blocks once the caption is
            // drawn.
            using (Style style = new Style())
            {
                using (Font font = new Font(Style.TextProperties.Font.Name, 6, Style.TextProperties.Font.Style))
                {
                    style.TextProperties.Font = font;
                    MeasurementUnit spacer;
                    spacer = new MeasurementUnit(0.4,MeasurementUnitType.Point);
                    // The caption's outline uses the element's own outline colour, with a thinner
                    // 0.4 pt line.
                    style.OutlineProperties.Color = Style.OutlineProperties.Color;
                    style.OutlineProperties.Weight = new LineWeight(spacer);
                    engine.Graphics.SetStyle(style);
                    
                    ParagraphText config;
                    config = new ParagraphText("", Rectangle2D.Empty);
                    config.Text = this.designBlockDescription;
                    Size2D textsize;
                    textsize = Rendering.MeasureString(engine, this.designBlockDescription);
                    // The box is centred on the element and starts half a text height below its
                    // bottom edge. Example: centre X 100, bottom 200 and text size 40 by 10 give a
                    // box at left 80, top 205.
                    config.BoundingRectangle = new Rectangle2D((BoundingRectangle.Center.X - textsize.Width / 2), (BoundingRectangle.Bottom + textsize.Height / 2), textsize.Width, textsize.Height);

                    Rendering.DrawRectangle(engine, config.BoundingRectangle);
                    Rendering.DrawString(engine, config.Text, config.BoundingRectangle);
                }
            }
            return;
        }      
        #endregion
        #region Behaviour overrides

        /// <summary>
        /// Fills the measurement and design fields from the elements glued on each side, matching
        /// their points by name against what the affected connector's plugs touch. If neither side
        /// yields an element, a changed stream data point becomes the measurement source.
        /// </summary>
        protected override void OnConnected(ConnectivityEventArgs e)
		{
			base.OnConnected (e);
			ConnectionPointCollection connectPoints;
			DataPoint dpoint=null;
			DesignPoint fpoint=null;
			SimpleElementCollection connectedMeasureElt = new SimpleElementCollection();
			SimpleElementCollection connectedDesignElt = new SimpleElementCollection();
			connectedMeasureElt = this.GetConnectedElements( ConnectionFlow.Input, true );
			connectedDesignElt = this.GetConnectedElements( ConnectionFlow.Output, true );

			for( int i=0; i<connectedMeasureElt.Count;i++)
			{
				// Every input-connected element is cast directly to IDataPointContainer, and on a
				// match to IProcessUnit. An element that is neither throws InvalidCastException.
				connectPoints = ((IDataPointContainer)connectedMeasureElt[i]).Datapoints;
				int j=0;
				bool match=false;
				foreach( DataPoint dp in connectPoints )
				{
					// A data point matches when its name equals the name of a connection point
					// that a plug of the affected connector is glued to.
					foreach( PlugPoint plug in ((PlugPoint)e.AffectedPlugPoint).Owner.PlugPoints )
					{
						ConnectionPoint connectionpoint = plug.ConnectedTo;
						if( dp.Name == connectionpoint.Name ) 
						{
							match = true;
							dpoint = dp;
							break;
						}
					}
					if ( match ){ break;}
					j++;
				}
				if ( match && dpoint!=null && dpoint.Name == "Data Point" )
				{
					VariableValueAndUnit var = dpoint.Measurement;
					// A blank component or the placeholder Enter component does not overwrite a
					// component already chosen.
					if(var.Component !="" && var.Component != "Enter component")
					{
						measurementVariable.Component = var.Component;
					}
					measurementVariable.Variable = var.Variable;
					measurementVariable.Unit = var.Unit;

					// For units the category goes in measurementPointType and the unit's
					// description in measurementPoint. XmlDesignBlock reads these back.
					measurementPointType="ProcessUnit";
					measurementPoint =  connectedMeasureElt[i].Description;
					measurementPointID = ((IProcessUnit)(connectedMeasureElt[i])).ProcessUnitID.ToString();
					if(connectedMeasureElt[i] is IProcessUnit)this.measurementPointTag = ((IProcessUnit)connectedMeasureElt[i]).EquipmentTag;
				}
			}

			for( int i=0; i<connectedDesignElt.Count;i++)
			{
				if(connectedDesignElt[i]!=null && connectedDesignElt[i] is IDesignPointContainer)
				{
					connectPoints = ((IDesignPointContainer)connectedDesignElt[i]).DesignPoints;
					int j=0;
					bool match=false;
					// With neither a design point list nor a single design point, this shows a
					// message and returns. That also skips any later elements and the stream
					// fallback at the end.
					if(connectPoints == null && ((IDesignPointContainer)connectedDesignElt[i]).DesignPoint == null )
					{
						MessageBox.Show("No Design Points found in "+connectedDesignElt[i].Text+connectedDesignElt[i].Name);
						return;
					}
					if(connectPoints != null)
					{
						foreach( DesignPoint dp in connectPoints )
						{
							foreach( PlugPoint plug in ((PlugPoint)e.AffectedPlugPoint).Owner.PlugPoints )
							{
								ConnectionPoint connectionpoint = plug.ConnectedTo;
								if( dp.Name == connectionpoint.Name ) 
								{
									match = true;
									fpoint = dp;
									break;
								}
							}
							if ( match ){ break;}
							j++;
						}
					}
					else if(((IDesignPointContainer)connectedDesignElt[i]).DesignPoint !=null)
					{
						// An element that exposes one DesignPoint instead of a list matches
						// directly, without the name check against the plugs.
						match = true;
						fpoint = ((IDesignPointContainer)connectedDesignElt[i]).DesignPoint;
					}
					if ( match && fpoint!=null && fpoint.Name == "Design Point" )
					{
						DesignValueAndUnit var = fpoint.Design;
						// The block takes the design point's Design as its design variable. Its
						// Variable is overwritten below according to the element's type.
						designVariable = var;
						designPoint="ProcessUnit";
						designPointID = ((IProcessUnit)(connectedDesignElt[i])).ProcessUnitID.ToString();
						if(connectedDesignElt[i] is IReactor)
						{
							var.ReactionList = ((IReactor)connectedDesignElt[i]).ReactionList;
						}
						if(connectedDesignElt[i] is ISeparator)
						{
							designVariable.ComponentList = ((ISeparator)connectedDesignElt[i]).ComponentsList;
						}
						if(connectedDesignElt[i] is IProcessUnit)
						{
							designPointTag = ((IProcessUnit)connectedDesignElt[i]).EquipmentTag;
						}

						// designPointType is the second dot-separated part of the element's
						// ToString text, so "A.B.C" gives "B". Text with no dot throws
						// IndexOutOfRangeException.
						string[] extract1 = new string[2]{"",""};
						extract1 = ((IProcessUnit)connectedDesignElt[i]).ToString().Split('.');
						designPointType = extract1[1];

						// The checks run most specific first, because the IProcessUnit test
						// catches every unit not matched before it and labels it Reaction.
						if(connectedDesignElt[i] is IStreamSplit)
						{
							designVariable.Variable = "Split Fraction";
						}
						else if(connectedDesignElt[i] is ISeparator)
						{
							designVariable.Variable = "Separation";
						}
						else if(connectedDesignElt[i] is IProcessUnit)
						{
							designVariable.Variable = "Reaction";
						}
						else if(connectedDesignElt[i] is ProcessStream)
						{
							designVariable.Variable = "Flow";
						}
					}
				}
			}

			if(connectedDesignElt.Count==0 && connectedMeasureElt.Count==0)
			{
				// This runs only when no element was found on either side. It then takes the
				// measurement from a changed DataPoint owned by a stream.
				if( e.ChangedConnectionPoint is DataPoint && e.ChangedConnectionPoint.Owner is ProcessStream )
				{
					VariableValueAndUnit var = ((DataPoint)e.ChangedConnectionPoint).Measurement;
					if(var.Component !="" && var.Component != "Enter component")
						measurementVariable.Component = var.Component;
					measurementVariable.Variable = var.Variable;
					measurementVariable.Unit = var.Unit;
					measurementPointType="ProcessStream";
					this.measurementPoint = ((ProcessStream)e.ChangedConnectionPoint.Owner).Description;
					measurementPointID = ((ProcessStream)e.ChangedConnectionPoint.Owner).ProcessStreamID.ToString();
					measurementPointTag = ((ProcessStream)e.ChangedConnectionPoint.Owner).ProcessStreamTag;
				}
			}
		}

		/// <summary>
		/// Refreshes the design point, ID, type and the reaction or component list from the output
		/// side. Unlike OnConnected, it leaves designVariable's Variable and the tag unchanged.
		/// When several containers match, the last one processed wins.
		/// </summary>
		public void GetConnectedDesignPoints()
		{
			ConnectionPointCollection connectPoints;
			DesignPoint fpoint=null;
			SimpleElementCollection connectedDesignElt = new SimpleElementCollection();
			connectedDesignElt = this.GetConnectedElements( ConnectionFlow.Output, true );
			// Only an element holding design points is read, and only its first design point is
			// checked.
			int i=0;var j=0;
			for( i=0; i < connectedDesignElt.Count; i++)
			{
				connectPoints = connectedDesignElt[i] is IDesignPointContainer ? ((IDesignPointContainer)connectedDesignElt[i]).DesignPoints : null;
				if(connectPoints != null)
				{
					j=i;
					fpoint=(DesignPoint)connectPoints[0];
					if ( fpoint!=null && fpoint.Name == "Design Point")
					{
						designPoint="ProcessUnit";
						designPointID = ((IProcessUnit)(connectedDesignElt[j])).ProcessUnitID.ToString();
						// The branches are exclusive, so an element that is both a reactor and a
						// separator only passes on its reaction list.
						if(connectedDesignElt[j] is IReactor)
						{
							designVariable.ReactionList = ((IReactor)connectedDesignElt[j]).ReactionList;
						}
						else if(connectedDesignElt[j] is ISeparator)
						{
							designVariable.ComponentList = ((ISeparator)connectedDesignElt[j]).ComponentsList;
						}
						string[] extract1 = new string[2]{"",""};
						extract1 = ((IProcessUnit)connectedDesignElt[j]).ToString().Split('.');
						designPointType = extract1[1];
					}
				}
			}
		}

		/// <summary>
		/// Refuses every plug owned by a ProcessStream, recognised either by description text or by
		/// type. All other plugs follow the base rules.
		/// </summary>
		public override bool CanGlue( ElementPoint plugPoint, ElementPoint connectionPoint )
		{			
			if(plugPoint.Owner.Description=="ProcessStream")
			{
				return false;
			}
			if (plugPoint.Owner is ProcessStream)
			{
				return false;
			}
			return base.CanGlue(plugPoint, connectionPoint);
		}

        /// <summary>
        /// In-place text editing is off, so the caption comes only from DesignBlockDescription.
        /// </summary>
        public override bool CanEditText()
        {
            return false;
        }

        /// <summary>
        /// Connection points are added only once, so a reload does not duplicate them. The design
        /// variable (Flow in t/hr for a new block) is left as it is, so a pasted, regrouped or
        /// reloaded block keeps its own.
        /// </summary>
        protected override void OnAddToDiagram(Document document)
		{
			base.OnAddToDiagram (document);

			if( this.ConnectionPoints.Count == 0 ) {
				this.ConnectionPoints.Add( input1 );
				this.ConnectionPoints.Add(output1);
			}

			// Each call appends one Separation row per component to selectedList, with "0.0" and
			// an empty string as the last two arguments. The list is not cleared, so adding the
			// block again adds another set of rows.
			for (int i=0; i<componentsList.Count;i++)
			{
				selectedList.Add( new Separation( ((ProcessComponent)componentsList[i]).ChemicalFormulaName, 
					((ProcessComponent)componentsList[i]).State, ((ProcessComponent)componentsList[i]).Component, 
					"0.0","" ) );
			}
		}

		
		protected override void OnSizePositionChanged (EventArgs e)
		{
			base.OnSizePositionChanged (e);

			// A size still in pixels (not sized yet) is replaced with a fixed 0.5 by 0.5 inch size. The new size raises
			// this event again, but at that point it is no longer in pixels.
			if( this.Size.GetUnitType() == MeasurementUnitType.Pixel )
				this.Size = new Size2D( new MeasurementUnit( 0.5, MeasurementUnitType.Inch ), new MeasurementUnit( 0.5, MeasurementUnitType.Inch ) );

		}

		/// <summary>
		/// Returns the stored list itself, so a caller's changes affect this block.
		/// </summary>
		public ArrayList UpdateComponentsList()
		{
			return componentsList;
		}

		/// <summary>
		/// OnConnectedToPlugPoint tests the names Measurement and Design together with the point
		/// type to tell the input from the output.
		/// </summary>
		ConnectionPoint input1 = new ConnectionPoint( ConnectionPointType.Input, ElementPointPositionType.North, "Measurement" );
        ConnectionPoint output1 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.South, "Design");
		/// <summary>
		/// New blocks start switched on. The state is exported as SwitchOnOff.
		/// </summary>
		bool designBlockOn = true;
		string measurementPoint="";
		string measurementPointID="";
		string measurementPointType="";
		VariableValueAndUnit measurementVariable = new VariableValueAndUnit();
		int maximumiterations = 10;
		string measurementValue="";
		ValueAndUnit dmax = new ValueAndUnit ();
		ValueAndUnit dmin = new ValueAndUnit ();
        string designPoint="";
		string designPointID="";
		string designPointType="";
		DesignValueAndUnit designVariable = new DesignValueAndUnit ();
        string designValue = "";
        /// <summary>
        /// These two strings are archived but not used by the DesignMax and DesignMin properties or
        /// the XML export, which work from dmax and dmin.
        /// </summary>
        string designMax="1.0";
		string designMin="0.1";
		string designTolerance="0.0001";
		string compProperty="";
		string designBlockDescription="";
        int designInterval = 1;
        /// <summary>
        /// Starts at 0 and is archived only for files stamped above 1.0.0.0.
        /// </summary>
        int designBlockID;
		ArrayList selectedList = new ArrayList();
		ArrayList componentsList = new ArrayList();
		/// <summary>
		/// New blocks use Brent as the solver. The value is exported by name as Convergence Method.
		/// </summary>
		eConvergenceMethodsRoots convergenceMethod = eConvergenceMethodsRoots.Brent;
		string measurementPointTag = "";
		string designPointTag = "";
		double designStep = 1;
		int order = -1;
		eDesignLocation calculationLocation;
		ValueAndUnit designFailValue = new ValueAndUnit();
        double propConstant = 0.01;
        double intConstant = 1;
        /// <summary>
        /// Starts at 0, while the gain starts at 0.01 and the integral time at 1.
        /// </summary>
        double derConstant;

		protected override void HookConnectionPointsEvents() {
            base.HookConnectionPointsEvents();
        }

		/// <summary>
		/// Handles links made through a RoutingConnector. The measurement port reads the stream at
		/// the connector's start point, and the design port reads the stream at its end point.
		/// </summary>
		protected override void OnConnectedToPlugPoint (ConnectionPoint connectionPoint, PlugPoint plugPoint)
		{
			base.OnConnectedToPlugPoint (connectionPoint, plugPoint);
			// Only the input named Measurement and the output named Design are handled, and only
			// when the plug belongs to a RoutingConnector.
			if(plugPoint!=null && (connectionPoint.Type==ConnectionPointType.Input && connectionPoint.Name=="Measurement"))
			{
				if(plugPoint.Owner is RoutingConnector)
				{
					PlugPointCollection plugs = plugPoint.Owner.PlugPoints;
					PlugPoint p=null;
					bool contin = false;
					// If no plug sits at the connector's start point, nothing changes: contin
					// stays false even though p holds the last plug looked at.
					for(int i=0; i<plugs.Count;i++)
					{
						p = plugs[i];
						if(p.Location==plugPoint.Owner.StartPoint )
						{
							contin = true;
							break;
						}
					}
					if(contin)
					{
						if(p!=null)
						{
							ConnectionPoint c=p.ConnectedTo;
							// The far end must be a stream, recognised by its description text.
							// Its data point supplies the measurement in the same way a unit's
							// data point does in OnConnected.
							if(c!=null && c.Owner.Description=="ProcessStream")
							{
								VariableValueAndUnit var  = ((ProcessStream)c.Owner).Datapoint.Measurement;
								if(var.Component !="" && var.Component != "Enter component")
								{
									measurementVariable.Component = var.Component;
								}
								measurementVariable.Variable  = var.Variable;
								measurementVariable.Unit = var.Unit;

								measurementPointType ="ProcessStream";
								this.measurementPoint =  ((ProcessStream)c.Owner).Description;
								measurementPointID = ((ProcessStream)c.Owner).ProcessStreamID.ToString();
								measurementPointTag = ((ProcessStream)c.Owner).ProcessStreamTag;
								return;
							}
						}
					}
				}
			}
			else if (plugPoint!=null && (connectionPoint.Type==ConnectionPointType.Output  && connectionPoint.Name=="Design"))
			{
                if (plugPoint.Owner is RoutingConnector)
				{
					PlugPointCollection plugs = plugPoint.Owner.PlugPoints;
					PlugPoint p=null;
					bool contin = false;
					for(int i=0; i<plugs.Count;i++)
					{
						p = plugs[i];
						if(p.Location==plugPoint.Owner.EndPoint )
						{
							contin = true;
							break;
						}
					}
					if(contin)
					{
						if(p!=null)
						{
							ConnectionPoint c=p.ConnectedTo;
							if(c!=null && c.Owner.Description=="ProcessStream")
							{
								// A stream without a DesignPoint leaves all design fields
								// unchanged.
								if(((ProcessStream)c.Owner).DesignPoint !=null)
								{
									DesignValueAndUnit var  = ((ProcessStream)c.Owner).DesignPoint.Design;
									// For streams, designPoint holds the stream's description and
									// designPointType holds ProcessStream, the reverse of the unit
									// case in OnConnected.
									designPoint = ((ProcessStream)c.Owner).Description;
									designPointType = "ProcessStream";
									designVariable = var;
									designPointID = ((ProcessStream)c.Owner).ProcessStreamID.ToString();
									designPointTag = ((ProcessStream)c.Owner).ProcessStreamTag.ToString();
								}
							}
						}
					}
				}
			}
		}

		protected override void OnDisconnectedFromPlugPoint (ConnectionPoint connectionPoint, PlugPoint plugPoint)
		{
			base.OnDisconnectedFromPlugPoint (connectionPoint, plugPoint);
		}

		protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		{
			base.CloneInternals (shallowCopy, resetNontransferableData);

			// Values are copied through the public setters, and the variable and limit objects are
			// passed through Clone(). DesignVariable is assigned before DesignMax and DesignMin
			// because those setters take their Variable name from the copy's design variable.
			if( !( shallowCopy is DesignBlock ) )
				return;
			( shallowCopy as DesignBlock ).MeasurementPoint = this.measurementPoint;
			( shallowCopy as DesignBlock ).MeasurementPointType = this.measurementPointType;
			( shallowCopy as DesignBlock ).MeasurementVariable = (VariableValueAndUnit)this.measurementVariable.Clone();	

			( shallowCopy as DesignBlock ).DesignPoint = this.designPoint;
			( shallowCopy as DesignBlock ).DesignPointType = this.designPointType;
			( shallowCopy as DesignBlock ).DesignVariable = (DesignValueAndUnit)this.designVariable.Clone();
			( shallowCopy as DesignBlock ).DesignValue = this.designValue;

			( shallowCopy as DesignBlock ).DesignMax = (ValueAndUnit)this.dmax.Clone();
			(shallowCopy as DesignBlock).DesignMin = (ValueAndUnit)this.dmin.Clone();
            (shallowCopy as DesignBlock).DesignTolerance = this.designTolerance;
            (shallowCopy as DesignBlock).DesignBlockActive = this.designBlockOn;
            (shallowCopy as DesignBlock).MaximumIterations = this.maximumiterations;
            (shallowCopy as DesignBlock).DesignBlockDescription = this.designBlockDescription;
            (shallowCopy as DesignBlock).ConvergenceMethod = this.convergenceMethod;
        }

        #endregion
    }
}
