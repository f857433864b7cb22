using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.Serialization;
using DorvoTec;
using System.Xml;

namespace CycadProcessPFDLibrary
{
	/// <summary>
	/// Application.Diagram.Register an Element Type to the Toolbox
	/// </summary>
	[CustomElementType("MillBase", "Rowan", "PFD Library")]
	[TypeConverter(typeof(CycadElementTypeConverter))]
	public class MillBase : PFDLibProcessUnitBase, IMill
	{
		/// <summary>
		/// Items are BreakageAndSelectionFunction objects; XmlProcessUnit casts each one, and the
		/// Cassini model emits one component per item.
		/// </summary>
		public ArrayList breakageFunctions = new ArrayList();
		/// <summary>
		/// Used by the Rogers and limestone models in the XML; it is a single function object, not
		/// a list.
		/// </summary>
		public BreakageAndSelectionFunction breakageOverall = new BreakageAndSelectionFunction();

        /// <summary>
        /// New mills default to mmBonds, for which XmlProcessUnit writes no breakage parameters.
        /// </summary>
        public eMillingModel millingModel = eMillingModel.mmBonds;

		public MillBase() : base()
		{
            // Starts at 1 by 1 inch; MillBall scales its symbol from this bounding box.
            Size = new Size2D( new MeasurementUnit(1.0, MeasurementUnitType.Length), new MeasurementUnit(1.0, MeasurementUnitType.Length));
		}


		/// <summary>
		/// Deserialization constructor. The field initializers still give an empty
		/// breakageFunctions list, which DeserializeObjectInfo appends to.
		/// </summary>
		[Description("Constructor.")]
		protected MillBase(StructuredDeserializationArchive archive) : base(archive)
		{
		}

		/// <summary>
		/// Serializes the object info part for the element.
		/// </summary>
		[Description("Serializes the object info part for the element.")]
		protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
		{
			base.SerializeObjectInfo(archive);

			archive.WriteVersion(2, 0, 0, 8);

			// The count comes first so DeserializeObjectInfo knows how many objects to read before
			// the overall function.
			archive.Write(breakageFunctions.Count);
			for( int i=0; i<breakageFunctions.Count;i++)
			{
				archive.WriteObject(breakageFunctions[i]);
			}
			archive.WriteObject( breakageOverall);

			// The enum is stored as its integer value, so renumbering or reordering eMillingModel
			// members would change how saved files load.
			archive.Write((int)millingModel);
		}


		/// <summary>
		/// Deserializes the object info part for the element.
		/// </summary>
		[Description("Deserializes the object info part for the element.")]
		protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
		{
			base.DeserializeObjectInfo(archive);

			archive.ReadVersion(2, 0, 0, 8);

			// Each object read is cast with as, so anything that is not a
			// BreakageAndSelectionFunction is added as null rather than throwing.
			int numOfFunctions = archive.ReadInt32();
			for( int i=0; i<numOfFunctions; i++)
			{
				breakageFunctions.Add( archive.ReadObject() as BreakageAndSelectionFunction);
			}
			breakageOverall = archive.ReadObject() as BreakageAndSelectionFunction;

			// Cast back from the stored int; the cast does not check that the value is a defined
			// member.
			millingModel = (eMillingModel)archive.ReadInt32();

		}

		protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		{
			base.CloneInternals(shallowCopy, resetNontransferableData);

			// Copies only when the target is a MillBase. ArrayList.Clone gives the copy its own
			// list but the same function objects, and breakageOverall is the same object, so
			// editing a function's parameters affects both elements.
			if(!(shallowCopy is MillBase))
				return;

			(shallowCopy as MillBase).breakageFunctions = (ArrayList)this.breakageFunctions.Clone();
			(shallowCopy as MillBase).breakageOverall = this.breakageOverall;
			(shallowCopy as MillBase).millingModel = this.millingModel;
		}

		#region properties

		/// <summary>
		/// Fixed type label, hidden from the property grid.
		/// </summary>
		[Browsable(false)]
		public override string Description
		{
			get
			{
				return "MillBase";
			}
		}



        #endregion

        #region counter part of a property

        [Browsable(false)]
		public System.Collections.ArrayList BreakageFunctions
		{
			get
			{
				// Returns the field in either branch, including null.
				if( breakageFunctions != null)
					return breakageFunctions;
				else
					return null;
			}
			set
			{
				// Compares references, so assigning the same list instance raises no events. The
				// changing event fires before the assignment and the changed event after it.
				if( breakageFunctions != value)
				{
					RaisePropertyChangingEvent( "Breakage Functions", true);
					breakageFunctions = value;
					RaisePropertyChangedEvent( "Breakage Functions", true);
				}
			}
		}

		[Browsable(false)]
		public DorvoTec.BreakageAndSelectionFunction BreakageOverall
		{
			get
			{
				if( breakageOverall != null)
					return breakageOverall;
				else
					return null;
			}
			set
			{
				// Same reference check and event order as BreakageFunctions.
				if( breakageOverall != value)
				{
					RaisePropertyChangingEvent( "Breakage Overall", true);
					breakageOverall = value;
					RaisePropertyChangedEvent( "Breakage Overall", true);
				}
			}
		}

        [Category("Calculation")]
        [Description("Choose the model type for the calculation of the ball.")]
        [CycadElement]
        public eMillingModel Model
        {
            get
            {
                return millingModel;
            }

            set
            {
                // Events fire only on an actual change of model; the model also decides which
                // breakage data XmlProcessUnit writes.
                if (millingModel != value)
                {
                    RaisePropertyChangingEvent("Model");
                    millingModel = value;
                    RaisePropertyChangedEvent("Model");
                }
            }
        }
        #endregion

        #region IMill
        eMillingModel IMill.MillingModel { get { return millingModel; } }
        /// <summary>
        /// The getter builds a list from the current fields through BreakageAndSelectionList.Of.
        /// The setter copies value.BreakageFunctions into a new ArrayList and assigns the overall
        /// function directly, writing the fields without raising the events that the public
        /// properties raise.
        /// </summary>
        BreakageAndSelectionList IMill.BreakageList { get { return BreakageAndSelectionList.Of(breakageFunctions, breakageOverall); } set { breakageFunctions = new ArrayList(value.BreakageFunctions); breakageOverall = value.BreakageOverall; } }
        #endregion

        protected override void OnAddToDiagram(Document document)
		{
			base.OnAddToDiagram (document);
		}

		/// <summary>
		/// Always draws the block form and tag text, whatever DrawAsBlock holds; MillBall calls
		/// this first and then adds its symbol.
		/// </summary>
		protected override void DrawShape(IRenderEngine engine)
		{
			//We need to do the drawBlock still because in this element we need to draw it no matter what.
			DrawAsABlock(engine);

			DrawTagText(engine);
		}
        
		/// <summary>
		/// Writes the milling model and the breakage parameters to the process unit XML.
		/// </summary>
		/// <param name="node">The XML Node that contains the element information</param>
		/// <param name="doc">The XML Document that this node belongs to</param>
		public override void XmlProcessUnit(XmlNode node, XmlDocument doc)
		{
			// The base call runs first because the ParameterList node looked up next is expected
			// to come from it.
			base.XmlProcessUnit(node, doc);

			XmlNode ndParamList = node.SelectSingleNode("ParameterList");

			DorvoTec.CycadXml xml = new DorvoTec.CycadXml();

			xml.AppendXmlParameterNode(ndParamList, "Milling Model", millingModel.ToString(), "");

			int i = 0;

			// Created for every model but appended to ParameterList only in the three branches
			// below. For any other model, including the default mmBonds, only the Milling Model
			// parameter is written.
			XmlElement elBreakFunctions = ndParamList.OwnerDocument.CreateElement("BreakageParameterList");

			if (millingModel == eMillingModel.mmBondsCassini)
			{
				// Cassini writes one Component node per entry, named by its Component value, with
				// seven parameters: Function, S1, alpha, K, n1, n2 and Minimum Size.
				for (i=0; i<breakageFunctions.Count; i++)
				{
					XmlNode ndBreakFunction = xml.AppendXmlNodeName(elBreakFunctions, "Component", ((BreakageAndSelectionFunction)breakageFunctions[i]).Component);
					xml.AppendXmlParameterNode(ndBreakFunction, "Function", ((BreakageAndSelectionFunction)breakageFunctions[i]).FunctionName.ToString(), "");
					xml.AppendXmlParameterNode(ndBreakFunction, "S1", ((BreakageAndSelectionFunction)breakageFunctions[i]).ParameterS.ToString(), "");
					xml.AppendXmlParameterNode(ndBreakFunction, "alpha", ((BreakageAndSelectionFunction)breakageFunctions[i]).ParameterAlpha.ToString(), "");
					xml.AppendXmlParameterNode(ndBreakFunction, "K", ((BreakageAndSelectionFunction)breakageFunctions[i]).ParameterK.ToString(), "");
					xml.AppendXmlParameterNode(ndBreakFunction, "n1", ((BreakageAndSelectionFunction)breakageFunctions[i]).ParameterN1.ToString(), "");
					xml.AppendXmlParameterNode(ndBreakFunction, "n2", ((BreakageAndSelectionFunction)breakageFunctions[i]).ParameterN2.ToString(), "");
					xml.AppendXmlParameterNode(ndBreakFunction, "Minimum Size", ((BreakageAndSelectionFunction)breakageFunctions[i]).ParameterMinimumSize.ToString(), "");
				}

				ndParamList.AppendChild(elBreakFunctions);
			}
			else if(millingModel == eMillingModel.mmBondsRogers )																	//Rogers model is selected
			{
				// Rogers writes the same seven parameters, but from breakageOverall, under one
				// component named Overall.
				XmlNode ndBreakFunction = xml.AppendXmlNodeName(elBreakFunctions, "Component", "Overall");
				xml.AppendXmlParameterNode(ndBreakFunction, "Function", breakageOverall.FunctionName.ToString(),"");
				xml.AppendXmlParameterNode(ndBreakFunction, "S1", breakageOverall.ParameterS.ToString(),"");
				xml.AppendXmlParameterNode(ndBreakFunction, "alpha", breakageOverall.ParameterAlpha.ToString(),"");
				xml.AppendXmlParameterNode(ndBreakFunction, "K", breakageOverall.ParameterK.ToString(),"");
				xml.AppendXmlParameterNode(ndBreakFunction, "n1", breakageOverall.ParameterN1.ToString(),"");
				xml.AppendXmlParameterNode(ndBreakFunction, "n2", breakageOverall.ParameterN2.ToString(),"");
				xml.AppendXmlParameterNode(ndBreakFunction, "Minimum Size", breakageOverall.ParameterMinimumSize.ToString(),"");
	
				ndParamList.AppendChild(elBreakFunctions);
			}
			else if(millingModel == eMillingModel.mmLimestone)
			{
				// The limestone model writes a different set from breakageOverall: the alpha
				// terms, dcrit and the beta terms. Function, S1, K, n1, n2 and Minimum Size are
				// not written.
				XmlNode ndBreakFunction = xml.AppendXmlNodeName(elBreakFunctions, "Component", "Overall");
				xml.AppendXmlParameterNode(ndBreakFunction, "alpha01", breakageOverall.ParameterAlpha01.ToString(),"");
				xml.AppendXmlParameterNode(ndBreakFunction, "alpha02", breakageOverall.ParameterAlpha02.ToString(),"");
				xml.AppendXmlParameterNode(ndBreakFunction, "alpha11", breakageOverall.ParameterAlpha11.ToString(),"");
				xml.AppendXmlParameterNode(ndBreakFunction, "alpha12", breakageOverall.ParameterAlpha12.ToString(),"");
				xml.AppendXmlParameterNode(ndBreakFunction, "alpha2", breakageOverall.ParameterAlpha2.ToString(),"");
				xml.AppendXmlParameterNode(ndBreakFunction, "dcrit", breakageOverall.ParameterDcrit.ToString(),"");

				xml.AppendXmlParameterNode(ndBreakFunction, "beta00", breakageOverall.ParameterBeta00.ToString(),"");
				xml.AppendXmlParameterNode(ndBreakFunction, "beta01", breakageOverall.ParameterBeta01.ToString(),"");
				xml.AppendXmlParameterNode(ndBreakFunction, "beta1", breakageOverall.ParameterBeta1.ToString(),"");
				xml.AppendXmlParameterNode(ndBreakFunction, "beta2", breakageOverall.ParameterBeta2.ToString(),"");

				ndParamList.AppendChild(elBreakFunctions);
			}

		}
	}
}
