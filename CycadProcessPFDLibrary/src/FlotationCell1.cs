/*
 * Defines a flotation cell element for process flow diagrams. A base class holds the calculation
 * settings: flotation model, mass pull, per-component flotation rates, water in concentrate,
 * gassing rate and froth surface area. A concrete cell draws the symbol and places the connection
 * points. The base writes these settings to the archive and reads them back in the same order,
 * deep-copies them on clone, and adds them under the ParameterList node when the unit is exported
 * to XML. When the element is added to a diagram, the base rebuilds the Feed, Concentrate and
 * Tailings points, then the subclass fixes the size and positions them, and every resize or move
 * repositions them again.
 */
using System;
using System.Drawing;
using System.ComponentModel;

using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.Serialization;
using IxdaLio.CycadDOM.Library;

using System.Xml;
using DorvoTec;

namespace CycadProcessPFDLibrary
{
    /// <summary>
    /// Holds the settings shared by flotation cells and the three fixed connection points; drawing
    /// and point placement are left to subclasses.
    /// </summary>
    internal class FlotationBase : SeparatorBase, IFlotationCell
    {
        /// <summary>
        /// Starting model for a new cell; deserialization overwrites it with the stored integer.
        /// </summary>
        private eFlotationModel flotationModel = eFlotationModel.RecoveryReagentDosage;
        private FlotationRatesList flotationRates = new FlotationRatesList();
        private VolumeFlowAndUnit gassingRate = new VolumeFlowAndUnit();
        private AreaAndUnit frothSurfaceArea = new AreaAndUnit();
		private ValueAndPercentage massPull = new ValueAndPercentage();
		private WaterInConcentrateCalculation water = new WaterInConcentrateCalculation();
		/// <summary>
		/// The point objects live in fields, so every rebuild in OnAddToDiagram reuses the same
		/// instances. Feed is the only input and Concentrate and Tailings are outputs. The anchors
		/// given here are reset by the subclass's PositionConnectionPoints.
		/// </summary>
		private ConnectionPoint input1 = new ConnectionPoint(ConnectionPointType.Input,
		ElementPointPositionType.TopLeft, "Feed");

		private ConnectionPoint output1 = new ConnectionPoint(ConnectionPointType.Output,
		ElementPointPositionType.RightCenter, "Concentrate");

		private ConnectionPoint output2 = new ConnectionPoint(ConnectionPointType.Output,
		ElementPointPositionType.BottomLeft, "Tailings");

		
        public FlotationBase() : base()
        {
        }
		
        /// <summary>
		/// Constructor.
		/// </summary>
		[Description("Constructor.")]
		protected FlotationBase(StructuredDeserializationArchive archive) : base(archive)
		{
			
		}
        /// <summary>
		/// Serializes the object info part for the element.
		/// </summary>
		[Description("Serializes the object info part for the element.")]
		protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
		{
			// Base data goes first and this class's version marker follows. DeserializeObjectInfo
			// reads in exactly this order, so a new field must be added at the same position in
			// both methods.
			base.SerializeObjectInfo(archive);
			archive.WriteVersion(2, 0, 0, 7);
			// Stored as the enum's integer value, so renumbering eFlotationModel members changes
			// which model an existing archive loads as.
			archive.Write((Int32)flotationModel);
			
			archive.WriteObject(massPull);
			archive.WriteObject(flotationRates);
			archive.WriteObject(water);
			archive.WriteObject(gassingRate);
            archive.WriteObject(frothSurfaceArea);			
		}

		/// <summary>
		/// Deserializes the object info part for the element.
		/// </summary>
		[Description("Deserializes the object info part for the element.")]
		protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
		{
			base.DeserializeObjectInfo(archive);
			archive.ReadVersion(2, 0, 0, 7);
			flotationModel = (eFlotationModel)archive.ReadInt32();
			// Each object is cast with as, so an entry of another type leaves the field null
			// instead of throwing.
			massPull = archive.ReadObject() as ValueAndPercentage;
			flotationRates = archive.ReadObject() as FlotationRatesList;
			water = archive.ReadObject() as WaterInConcentrateCalculation;
			gassingRate = archive.ReadObject() as VolumeFlowAndUnit;
			frothSurfaceArea = archive.ReadObject() as AreaAndUnit;			
		}		

		protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		{
			// Base copying runs first. The cast assumes shallowCopy is a FlotationBase and throws
			// for any other type.
			base.CloneInternals(shallowCopy, resetNontransferableData);
			// The copy gets the model and copies of its own of the values and rates.
			FlotationBase copy = (FlotationBase)shallowCopy;
			copy.flotationModel = flotationModel;
			// Without Clone the shallow copy would share these objects, and editing one cell's
			// mass pull or rates would change the other's too.
			copy.massPull = (ValueAndPercentage)massPull.Clone();
			copy.flotationRates = (FlotationRatesList)flotationRates.Clone();
			copy.water = (WaterInConcentrateCalculation)water.Clone();
			copy.gassingRate = (VolumeFlowAndUnit)gassingRate.Clone();
			copy.frothSurfaceArea = (AreaAndUnit)frothSurfaceArea.Clone();
		}

		/// <summary>
		/// The setter assigns only when the value differs and raises no change events, unlike the
		/// other settable properties here.
		/// </summary>
		[CycadElementAttribute]
		[Category("Calculation")]
		[Description("Sets the Flotation Model. 1. Set the recovery of material to the concentrate. 2. Set recovery of solids to concentrate and specify the solids content to get the correct concentrate. 3. Mass pull model. ")]
		public eFlotationModel Model
		{
			get
			{
				return flotationModel;
			}
			set
			{
				if (flotationModel != value)
				{
					flotationModel = value;
				}
			}
		}

		[CycadElementAttribute]
		[Category("Calculation")]
		[Hookable(true)]
		[Recordable(true)]
		[InvalidateOnChanged(true)]
		[Description("Model and method for calculation of the water in the concentrate.")]
		public WaterInConcentrateCalculation WaterInConcentrate
		{
			get
			{
				return water;
			}
			set
			{
				// Changing and changed events bracket the assignment, so listeners see the old
				// value in the first and the new value in the second. Nothing is raised when the
				// value is unchanged.
				if (water != value)
				{
					// The events carry the name Water, not WaterInConcentrate.
					RaisePropertyChangingEvent("Water", true);
					water = value;
					RaisePropertyChangedEvent("Water", true);
				}
			}
		}

		/// <summary>
		/// Only its Percentage is exported by XmlProcessUnit.
		/// </summary>
		[CycadElementAttribute]
		[Category("Calculation")]
		[Description("Set the mass pull of feed material to the concentrate stream.\nThis is used as an input parameter in the Mass Pull type models.\nIn other models, it is reported.")]
		public ValueAndPercentage MassPull
		{
			get
			{
				return massPull;
			}
			set
			{
				if (massPull != value)
				{
					RaisePropertyChangingEvent("MassPull");
					massPull = value;
					RaisePropertyChangedEvent("MassPull");
				}
			}
		}

		/// <summary>
		/// The flotation rates of the components, edited by the flotation rates dialog.
		/// </summary>
		[Browsable(false)]
		public FlotationRatesList FlotationRates
		{
			// There is no setter, so callers edit the returned list in place. Serialization,
			// cloning and XML export all read this same instance.
			get
			{
				return flotationRates;
			}
		}

		[CycadElementAttribute]
		[Category("Calculation")]
		[Hookable(true)]
		[Recordable(true)]
		[InvalidateOnChanged(true)]
		[Description("Gassing rate to the flotation cell. Used if the model is dependent on gassing rate.")]
		public VolumeFlowAndUnit GassingRate
		{
			get
			{
				// Exported to XML as VolumeFlow together with its Unit.
				return gassingRate;
			}
			set
			{
				if (gassingRate != value)
				{
					RaisePropertyChangingEvent("GassingRate", true);
					gassingRate = value;
					RaisePropertyChangedEvent("GassingRate", true);
				}
			}
		}

        [CycadElementAttribute]
		[Category("Calculation")]
		[Hookable(true)]
		[Recordable(true)]
		[InvalidateOnChanged(true)]
		[Description("Cross sectional area for the cell. The cross sectional area can be used in the flotation rate or recovery models.")]
		public AreaAndUnit FrothSurfaceArea
		{
			get
			{
				return frothSurfaceArea;
			}
			set
			{
				if (frothSurfaceArea != value)
				{
					// The events carry the name CrossSectionalArea rather than the property name,
					// so listeners that match by name must use that string.
					RaisePropertyChangingEvent("CrossSectionalArea", true);
					frothSurfaceArea = value;
					RaisePropertyChangedEvent("CrossSectionalArea", true);
				}
			}
		}

        /// <summary>
        /// Adds this cell's settings to the ParameterList child of node. That child is looked up
        /// after base.XmlProcessUnit has run, which is why the base call comes first.
        /// </summary>
        public override void XmlProcessUnit(XmlNode node, XmlDocument doc)
        {
            base.XmlProcessUnit(node, doc);
            XmlNode xmlNode = node.SelectSingleNode("ParameterList");

            XmlElement rList = node.OwnerDocument.CreateElement("FlotationRateList");
            CycadXml cycadXml = new CycadXml();
            // The rates are written into rList by the list's own XmlWriteFlotationRates, not by
            // the same-named method of this class below.
            flotationRates.XmlWriteFlotationRates(flotationRates, rList);
            cycadXml.AppendXmlParameterNode(xmlNode, "Gassing Rate", this.GassingRate.VolumeFlow, this.GassingRate.Unit);
            cycadXml.AppendXmlParameterNode(xmlNode, "Froth Surface Area", this.FrothSurfaceArea.Area, this.FrothSurfaceArea.Unit);
            cycadXml.AppendXmlParameterNode(xmlNode, "Flotation Model", this.flotationModel.ToString(), "");
            cycadXml.AppendXmlParameterNode(xmlNode, "Mass Pull", this.massPull.Percentage, "");
            // NumberOf is inherited and written as text with no unit.
            cycadXml.AppendXmlParameterNode(xmlNode, "Number Of Cells", this.NumberOf.ToString(), "");
            XmlElement mElem = xmlNode.OwnerDocument.CreateElement("WaterRecovery");
            water.XmlWriteWaterInConcentrate(water, mElem);
            // WaterRecovery is appended before the rates element, so both follow the scalar
            // parameters in that order.
            xmlNode.AppendChild(mElem);
            xmlNode.AppendChild(rList);
            // xmlNode is already a child of node, and XmlNode.AppendChild moves an existing child,
            // so ParameterList ends up as node's last child.
            node.AppendChild(xmlNode);

        }

        /// <summary>
        /// Writes a FlotationRates element into prmList. It holds one Parameter with the list's
        /// Grade, then a FlotationRatesList element with one Parameter per separation entry. Every
        /// element is created from prmList's owner document so that it can be appended there.
        /// </summary>
        public void XmlWriteFlotationRates(FlotationRatesList fList, XmlElement prmList)
        {
            XmlElement pNode = prmList.OwnerDocument.CreateElement("FlotationRates");
            CycadXml cycadXml = new CycadXml();

            XmlElement pListElem = prmList.OwnerDocument.CreateElement("Parameter");
            cycadXml.AppendXmlNode(pListElem, "Name", "Grade");
            cycadXml.AppendXmlNode(pListElem, "Value", fList.Grade);
            pNode.AppendChild(pListElem);

            XmlElement rListElem = prmList.OwnerDocument.CreateElement("FlotationRatesList");
            // Entries are written in list order, so three components give three Parameter
            // children. An empty list still writes an empty FlotationRatesList element.
            for (int i = 0; i < fList.SeparationList.Count; i++)
            {
                XmlElement sElem = prmList.OwnerDocument.CreateElement("Parameter");
                cycadXml.AppendXmlNode(sElem, "Name", fList.SeparationList[i].ChemicalFormulaName);
                cycadXml.AppendXmlNode(sElem, "Type", fList.SeparationList[i].State);
                // Expression and Expression2 are exported as Value and Value2, alongside Name and
                // Type.
                cycadXml.AppendXmlNode(sElem, "Value", fList.SeparationList[i].Expression);
                cycadXml.AppendXmlNode(sElem, "Value2", fList.SeparationList[i].Expression2);
                rListElem.AppendChild(sElem);
            }
            pNode.AppendChild(rListElem);
            prmList.AppendChild(pNode);
        }


        /// <summary>
        /// Rebuilds the point list each time the element joins a diagram.
        /// </summary>
        protected override void OnAddToDiagram(Document document)
		{
			base.OnAddToDiagram(document);

			// Add Common Terminal Points
			ConnectionPoints.Clear();
			// After Clear the count is zero, so all four points are added. Clearing first stops
			// repeated additions from duplicating them. designpt is inherited.
			if (ConnectionPoints.Count ==0)
			{
				#region Add Common Terminal Points

				ConnectionPoints.Add(this.input1);
				ConnectionPoints.Add(this.output1);
				ConnectionPoints.Add(this.output2);
				ConnectionPoints.Add(designpt);

				#endregion;
			}

			// Runs after the list is rebuilt, so it sees the final set of points.
			ColorConnectionPoints();
		} // OnAddToDiagram
    }


    /// <summary>
    /// Registers the concrete cell type for placement from the PFD Library. All calculation data
    /// comes from FlotationBase.
    /// </summary>
    [CustomElementTypeAttribute("FlotationCell1", "Morgan", "PFD Library")]
    [TypeConverterAttribute(typeof(CycadElementTypeConverter))]
    class FlotationCell1: FlotationBase
    {
        public FlotationCell1()
        {
            // Default size of 1.0 inch wide by 1.5 inches high; DrawOneSymbol uses the width to set the
            // square body, so the extra height is left above it.
            Size = new IxdaLio.CycadDOM.Geometry2D.Size2D(new IxdaLio.CycadDOM.Measurement.MeasurementUnit(1.0, IxdaLio.CycadDOM.Measurement.MeasurementUnitType.Inch), new IxdaLio.CycadDOM.Measurement.MeasurementUnit(1.5, IxdaLio.CycadDOM.Measurement.MeasurementUnitType.Inch));
            Behavior.Protection = IxdaLio.CycadDOM.Protection.ShowFull;
        }
        /// <summary>
        /// Constructor.
        /// </summary>
        [Description("Constructor.")]
        protected FlotationCell1(StructuredDeserializationArchive archive) : base(archive)
        {
        }

        /// <summary>
        /// Only base copying; this class adds no fields of its own.
        /// </summary>
        protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
        {
            base.CloneInternals(shallowCopy, resetNontransferableData);
        }

        /// <summary>
        /// Serializes the object info part for the element.
        /// </summary>
        [Description("Serializes the object info part for the element.")]
        protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
        {
            // Its own version marker follows all base data, and DeserializeObjectInfo must read it
            // at the same point.
            base.SerializeObjectInfo(archive);
            archive.WriteVersion(2, 0, 0, 7);
        }

        /// <summary>
        /// Deserializes the object info part for the element.
        /// </summary>
        [Description("Deserializes the object info part for the element.")]
        protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
        {
            base.DeserializeObjectInfo(archive);
            archive.ReadVersion(2, 0, 0, 7);
        }
        protected override void DrawShape(IRenderEngine engine)
        {
            base.DrawShape(engine);
            // A picture on the element replaces the drawn symbol. Base drawing still runs first in
            // either case.
            if (ElePicture.Image == null)
            {
                DrawSymbol(engine);
            }
        }
        private void DrawSymbol(IRenderEngine engine)
        {
            // DrawOneSymbol takes its reference point from the rectangle's Left and Bottom edges
            // and scales every part by the width.
            Point2D topleft = new Point2D(BoundingRectangle.Left, BoundingRectangle.Top);
            MeasurementUnit w = BoundingRectangle.Width;
            MeasurementUnit h = BoundingRectangle.Height;

            DrawOneSymbol(engine, topleft, w, h);

        }
        /// <summary>
        /// Draws a square body, a V inside it, two short lines leading out of its top, and a
        /// rectangle and small outline beyond them. The last two are placed by the left-right
        /// direction.
        /// </summary>
        private void DrawOneSymbol(IRenderEngine engine, Point2D topleft, MeasurementUnit w, MeasurementUnit h)
        {
            Point2D p1, p2, bl;
            MeasurementUnit unitheight;
            Line line1, line2, line3, line4;
            // The square runs right by w, toward Bottom by w, back left, and back to bl, so it
            // fills the w-high band ending at Bottom. At the default 1.0 by 1.5 inch size it takes
            // the inch nearest Bottom and leaves 0.5 inch on the Top side.
            bl = new Point2D(BoundingRectangle.Left, BoundingRectangle.Bottom - w);
            // unitheight equals w, so the body stays square at any height, and a taller element
            // only enlarges the free band.
            unitheight = w;
            p1 = bl;
            p2.X = p1.X + w;
            p2.Y = p1.Y;

            line1 = new Line(p1, p2);
            p1 = p2;
            p2.X = p1.X;
            p2.Y = p1.Y + unitheight;

            line2 = new Line(p1, p2);
            p1 = p2;
            p2.X = p1.X - w;
            p2.Y = p1.Y;

            line3 = new Line(p1, p2);
            p1 = p2;
            p2 = bl;

            line4 = new Line(p1, p2);

            Polyspline visShape = new Polyspline();
            visShape.AddToTail(line1);
            visShape.AddToTail(line2);
            visShape.AddToTail(line3);
            visShape.AddToTail(line4);

            visShape.CloseFigure();

            Rendering.DrawGeometryPrimitive(engine, visShape);

            // The V runs from bl to the square's centre and back to the same edge at bl.X + w. For
            // w = 1 inch the apex lies 0.5 inch across and 0.5 inch in. Unlike the square, this
            // path is not closed.
            p1 = bl;
            p2.X = p1.X + w / 2;
            p2.Y = p1.Y + unitheight / 2;
            Line l1 = new Line(p1, p2);

            p1 = p2;
            p2.X = p1.X + w / 2;
            p2.Y = bl.Y;
            Line l2 = new Line(p1, p2);

            Polyspline visShape2 = new Polyspline();
            visShape2.AddToTail(l1);
            visShape2.AddToTail(l2);


            Rendering.DrawGeometryPrimitive(engine, visShape2);

            // Two lines at 0.475w and 0.525w reach 0.2w out from the square's edge, away from
            // Bottom. For w = 1 inch they are 0.05 inch apart and 0.2 inch long.
            p1.X = bl.X + w * 0.475;
            p1.Y = bl.Y;
            p2.X = p1.X;
            p2.Y = p1.Y - 0.2 * unitheight;
            Line l3 = new Line(p1, p2);
            Rendering.DrawGeometryPrimitive(engine, l3);

            p1.X = bl.X + w * 0.525;
            p1.Y = bl.Y;
            p2.X = p1.X;
            p2.Y = p1.Y - 0.2 * unitheight;
            Line l4 = new Line(p1, p2);
            Rendering.DrawGeometryPrimitive(engine, l4);

            // Left to right, the rectangle spans x 0.4w to 0.9w. It starts 0.35w out, and its
            // 0.15w height brings it to 0.2w, where the two short lines end.
            if (DirectionLR == eDirectionLR.LeftToRight)
            {
                p1.X = bl.X + 0.4 * w;
                p1.Y = bl.Y - 0.35 * unitheight;
                Rectangle2D backRectangle = new Rectangle2D(p1.X, p1.Y, w / 2, unitheight * 0.15);
                Rendering.DrawGeometryPrimitive(engine, backRectangle);


                // For w = 1 inch, the outline visits (0.75, −0.2), (0.75, −0.1), (0.775, −0.075),
                // (0.825, −0.075), (0.85, −0.1) and (0.85, −0.2) inch from bl, and is then closed.
                p1.X = bl.X + w*0.75;
                p1.Y = bl.Y - 0.2 * unitheight;
                p2.X = p1.X;
                p2.Y = p1.Y + 0.1 * unitheight;
                Line l5 = new Line(p1, p2);
                p1 = p2;
                // The Y step uses w, which here equals unitheight.
                p2.X = p1.X + w * 0.1 * 0.25;
                p2.Y = p1.Y + w * 0.1 * 0.25;
                Line l6 = new Line(p1, p2);
                p1 = p2;
                p2.X = bl.X + w * 0.85 - w * 0.1 * 0.25;
                p2.Y = p1.Y;
                Line l7 = new Line(p1, p2);
                p1 = p2;
                p2.X = bl.X + w * 0.85;
                p2.Y = bl.Y - 0.1 * unitheight;
                Line l8 = new Line(p1, p2);
                p1.X = bl.X + w * 0.85;
                p1.Y = bl.Y - 0.1 * unitheight;
                p2.X = p1.X;
                p2.Y = p1.Y - 0.1 * unitheight;
                Line l9 = new Line(p1, p2);

                Polyspline resInnerBody = new Polyspline();
                resInnerBody.AddToTail(l5);
                resInnerBody.AddToTail(l6);
                resInnerBody.AddToTail(l7);
                resInnerBody.AddToTail(l8);
                resInnerBody.AddToTail(l9);

                resInnerBody.CloseFigure();

                Rendering.DrawGeometryPrimitive(engine, resInnerBody);
            }
            else
            {
                // Right to left, the rectangle starts at 0.6w − 0.5w = 0.1w and spans 0.1w to
                // 0.6w, the mirror of 0.4w to 0.9w about the centre.
                p1.X = bl.X + 0.6 * w - w / 2;
                p1.Y = bl.Y - 0.35 * unitheight;
                Rectangle2D backRectangle = new Rectangle2D(p1.X, p1.Y, w / 2, unitheight * 0.15);
                Rendering.DrawGeometryPrimitive(engine, backRectangle);

                // The same outline is shifted left by 0.6w to span 0.15w to 0.25w, the mirror of
                // 0.75w to 0.85w. The outline is symmetric about its own centre, so shifting it
                // gives the same result as reflecting it.
                p1.X = bl.X + w * 0.75 - 0.6 * w;
                p1.Y = bl.Y - 0.2 * unitheight;
                p2.X = p1.X;
                p2.Y = p1.Y + 0.1 * unitheight;
                Line l5 = new Line(p1, p2);
                p1 = p2;
                p2.X = p1.X + w * 0.1 * 0.25;
                p2.Y = p1.Y + w * 0.1 * 0.25;
                Line l6 = new Line(p1, p2);
                p1 = p2;
                p2.X = bl.X + w * 0.85 - w * 0.1 * 0.25-0.6*w;
                p2.Y = p1.Y;
                Line l7 = new Line(p1, p2);
                p1 = p2;
                p2.X = bl.X + w * 0.85 - 0.6 * w;
                p2.Y = bl.Y - 0.1 * unitheight;
                Line l8 = new Line(p1, p2);
                p1.X = bl.X + w * 0.85 - 0.6 * w;
                p1.Y = bl.Y - 0.1 * unitheight;
                p2.X = p1.X;
                p2.Y = p1.Y - 0.1 * unitheight;
                Line l9 = new Line(p1, p2);

                Polyspline resInnerBody = new Polyspline();
                resInnerBody.AddToTail(l5);
                resInnerBody.AddToTail(l6);
                resInnerBody.AddToTail(l7);
                resInnerBody.AddToTail(l8);
                resInnerBody.AddToTail(l9);

                resInnerBody.CloseFigure();

                Rendering.DrawGeometryPrimitive(engine, resInnerBody);

            }
        }
        protected override void OnAddToDiagram(Document document)
        {
            // The base call rebuilds the points first, so the PositionConnectionPoints call below
            // finds Feed.
            base.OnAddToDiagram(document);

            // Elements that arrive with pixel units are reset to the default size in inches; the
            // drawing and point offsets follow the bounding rectangle.
            if (this.Size.GetUnitType() == MeasurementUnitType.Pixel)
            {
                this.Size = new IxdaLio.CycadDOM.Geometry2D.Size2D(new IxdaLio.CycadDOM.Measurement.MeasurementUnit(1.0, IxdaLio.CycadDOM.Measurement.MeasurementUnitType.Inch), new IxdaLio.CycadDOM.Measurement.MeasurementUnit(1.5, IxdaLio.CycadDOM.Measurement.MeasurementUnitType.Inch));
            }
            // Set the connector routing flag to orthogonal.
            this.Behavior.ConnectorRouting = ConnectorRouting.Orthogonal;

            // The offsets scale with the size set above.
            PositionConnectionPoints();


        } // OnAddToDiagram

        /// <summary>
        /// Runs on every resize or move, so offsets scaled by height and width follow the new
        /// bounding rectangle.
        /// </summary>
        protected override void OnSizePositionChanged(EventArgs e)
        {
            base.OnSizePositionChanged(e);

            // Here a Pixel size is switched to Meter, whereas OnAddToDiagram replaces it with the
            // default inch size.
            if (this.Size.GetUnitType() == MeasurementUnitType.Pixel)
            {
                this.Size.SetUnitType(MeasurementUnitType.Meter);
            }

            PositionConnectionPoints();
        }
        public override void XmlProcessUnit(System.Xml.XmlNode node, System.Xml.XmlDocument doc)
        {
            // Adds nothing beyond the base export.
            base.XmlProcessUnit(node, doc);
        }
        /// <summary>
        /// Sets the anchor and offset of each named point from the current bounding rectangle.
        /// Nothing happens until Feed exists, which is before OnAddToDiagram has rebuilt the list.
        /// </summary>
        protected override void PositionConnectionPoints()
        {
            if (this.ConnectionPoints.Contains("Feed"))
            {
                if (DrawAsBlock)
                {
                    // Block drawing has its own layout and skips the symbol-based placement.
                    PositionConnectionPointsDrawAsABlock();
                    return;
                }

                Point2D p;
                MeasurementUnit h = this.BoundingRectangle.Height;
                MeasurementUnit w = this.BoundingRectangle.Width;


                // Only LeftToRight and RightToLeft are handled; any other DirectionLR leaves the
                // points where they were.
                if (DirectionLR == eDirectionLR.LeftToRight)
                {
                    if (ConnectionPoints.Contains("Feed"))
                    {
                        // The X term is multiplied by zero, so only the Y offset varies. At the
                        // default 1.5 inch height, Feed and Tailings both get a Y offset of 0.3
                        // inch.
                        p.X = -(this.BoundingRectangle.Right - this.BoundingRectangle.Left) * 0;
                        p.Y = h*0.2;
                        ((ElementPoint)ConnectionPoints["Feed"]).PositionType = ElementPointPositionType.TopLeft;
                        ((ElementPoint)ConnectionPoints["Feed"]).Offset = p;
                    }
                    if (ConnectionPoints.Contains("Tailings"))
                    {
                        p.X = -(this.BoundingRectangle.Right - this.BoundingRectangle.Left) * 0;
                        p.Y = h * 0.2;
                        ((ElementPoint)ConnectionPoints["Tailings"]).PositionType = ElementPointPositionType.BottomLeft;
                        ((ElementPoint)ConnectionPoints["Tailings"]).Offset = p;
                    }
                    if (ConnectionPoints.Contains("Concentrate"))
                    {
                        // Concentrate keeps its RightCenter anchor with a Y offset of −w/2, which
                        // is −0.5 inch at the default width.
                        p.Y = -w / 2;
                        p.X = this.BoundingRectangle.Width * -0;
                        ((ElementPoint)ConnectionPoints["Concentrate"]).PositionType = ElementPointPositionType.RightCenter;
                        ((ElementPoint)ConnectionPoints["Concentrate"]).Offset = p;
                    }
                }
                else if (DirectionLR == eDirectionLR.RightToLeft)
                {
                    // Right to left, Feed takes the BottomLeft anchor and Tailings the TopLeft,
                    // each with the same 0.2h offset.
                    if (ConnectionPoints.Contains("Feed"))
                    {
                        p.X = -(this.BoundingRectangle.Right - this.BoundingRectangle.Left) * 0;
                        p.Y = h * 0.2;
                        ((ElementPoint)ConnectionPoints["Feed"]).PositionType = ElementPointPositionType.BottomLeft;
                        ((ElementPoint)ConnectionPoints["Feed"]).Offset = p;
                    }
                    if (ConnectionPoints.Contains("Tailings"))
                    {
                        p.X = -(this.BoundingRectangle.Right - this.BoundingRectangle.Left) * 0;
                        p.Y = h * 0.2;
                        ((ElementPoint)ConnectionPoints["Tailings"]).PositionType = ElementPointPositionType.TopLeft;
                        ((ElementPoint)ConnectionPoints["Tailings"]).Offset = p;
                    }
                    if (ConnectionPoints.Contains("Concentrate"))
                    {
                        // Concentrate is placed exactly as in the left-to-right case.
                        p.Y = -w / 2;
                        p.X = this.BoundingRectangle.Width * -0;
                        ((ElementPoint)ConnectionPoints["Concentrate"]).PositionType = ElementPointPositionType.RightCenter;
                        ((ElementPoint)ConnectionPoints["Concentrate"]).Offset = p;
                    }
                }
            }
        } // PositionConnectionPoints
    }

}
