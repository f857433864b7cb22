/*
 * Defines a generic liquid/solids filter element for a process flow diagram: a one-inch square,
 * move-protected shape that adds only a version stamp to the archive after its base data. When no
 * picture is assigned, it draws its own symbol. The symbol is a rectangle split by a diagonal from
 * top-left to bottom-right, with an S label in the upper-right region and an L label in the
 * lower-left. When added to a diagram it places its named connection points, putting Inlet, Cake,
 * Filtrate and Wash Water on fixed sides unless the element is drawn as a block.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Xml;

using IxdaLio.CycadDOM ;
using IxdaLio.CycadDOM.Library;
using IxdaLio;
using IxdaLio.Serialization;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.CycadDOM.Geometry2D;

using DorvoTec;

namespace CycadProcessPFDLibrary
{
	/// <summary>
    /// Generic Liquid/Solids filter.
	/// </summary>
    [CustomElementType("FilterGenericLS","Syterix","PFD Library")]
    [TypeConverter(typeof(DorvoTec.CycadElementTypeConverter))]
    class FilterGenericLS : FilterBase
    {
		/// <summary>
		/// Used for new elements only: the protected archive constructor calls the base directly
		/// and does not run this body, so the one-inch size and MOVE protection are set here and
		/// not on load.
		/// </summary>
		public FilterGenericLS()
		{
			this.Size = new IxdaLio.CycadDOM.Geometry2D.Size2D(
				new MeasurementUnit(1.0, MeasurementUnitType.INCH),
				new MeasurementUnit(1.0, MeasurementUnitType.INCH));
            this.Behavior.Protection = Protection.MOVE;
            
        }

		[Description("Constructor.")]
		protected FilterGenericLS(StructuredDeserializationArchive archive) : base(archive)
		{
			// Nothing to do.
		}
        [Description("Serializes the object info part for the element.")]
        protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
        {
            // The base data is written first and the version stamp after it, so
            // DeserializeObjectInfo must read the base and then the same stamp in the same order.
            base.SerializeObjectInfo(archive);
            archive.WriteVersion(1, 0, 0, 1);
        }
        [Description("Deserializes the object info part for the element.")]
        protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
        {
            base.DeserializeObjectInfo(archive);
            // Must match the 1,0,0,1 stamp written by SerializeObjectInfo; any new field has to be
            // written after the stamp there and read at the same point here.
            archive.ReadVersion(1, 0, 0, 1);

        }
        protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
        {
            base.CloneInternals(shallowCopy, resetNontransferableData);
        }

        protected override void DrawShape(IxdaLio.CycadDOM.IRenderEngine engine)
        {
            // The base shape is drawn first, and the built-in symbol is added only when the
            // element has no assigned picture, so an image replaces the symbol rather than
            // overlaying it.
            base.DrawShape(engine);
            if (ElePicture.Image == null)
            {
                DrawSymbol(engine);
            }
            
        }

        /// <summary>
        /// Works entirely in BoundingRectangle coordinates and centres each label on a quarter
        /// point. For a rectangle with Left 0, Top 0, Width 4 and Height 2, S centres at (3, 0.5)
        /// and L at (1, 1.5).
        /// </summary>
        private void DrawSymbol(IxdaLio.CycadDOM.IRenderEngine engine)
        {
            Point2D pStart = new Point2D();
            pStart.Y = BoundingRectangle.Top;
            pStart.X = BoundingRectangle.Left;
            Point2D pEnd = new Point2D();
            pEnd.Y = BoundingRectangle.Top;
            pEnd.X = BoundingRectangle.Right;
            Point2D pLast = new Point2D();
            pLast.Y = BoundingRectangle.Bottom;
            pLast.X = BoundingRectangle.Right;
            Point2D pClosing = new Point2D();
            pClosing.Y = BoundingRectangle.Bottom;
            pClosing.X = (BoundingRectangle.Right - BoundingRectangle.Left) / 2.0 + BoundingRectangle.Left;

            Point2D pClosing2 = new Point2D();
            pClosing2.Y = BoundingRectangle.Top;
            pClosing2.X = (BoundingRectangle.Right - BoundingRectangle.Left) / 2.0 + BoundingRectangle.Left;

            Point2D pText = new Point2D();
            pText.Y = BoundingRectangle.Top + BoundingRectangle.Height * 3 / 4.0;
            pText.X = BoundingRectangle.Left + BoundingRectangle.Width * 1 / 4.0;

            Point2D pText2 = new Point2D();
            pText2.Y = BoundingRectangle.Top + BoundingRectangle.Height * 1 / 4.0;
            pText2.X = BoundingRectangle.Left + BoundingRectangle.Width * 3 / 4.0;


            // A zero-degree rotation about each label centre is queued, so the composite transform
            // leaves the labels upright.
            Angle angl = new Angle(0, AngleUnitType.DEGREE);
            TransformOperationQueue queue = new TransformOperationQueue();
            Point2D center = new Point2D();

            // The outline and the diagonal from the top-left corner (pStart) to the bottom-right
            // corner (pLast) are drawn before the labels, so the text renders on top of the lines.
            Rendering.DrawRectangle(engine, BoundingRectangle);
            Rendering.DrawLine(engine, pStart, pLast);

            // Put characters onto the drawing.
            ParagraphText paraText = new ParagraphText("S", BoundingRectangle);
            if ((paraText != null))
            {
                IRenderGraphics gr = engine.Graphics;
                // The graphics state is saved before the transform is replaced and restored after
                // rendering, so the label transform does not carry into later drawing.
                IRenderGraphicsState state2 = gr.SaveState();
                paraText = new ParagraphText("S", BoundingRectangle);
                Size2D sizeText = Rendering.MeasureString(engine, paraText.Text);
                // Centres a box of the measured text size on pText2. For example, text 0.2 wide
                // and 0.4 tall at (3, 0.5) gives a box starting at (2.9, 0.3).
                Rectangle2D txtRect = new Rectangle2D(pText2.X - sizeText.Width / 2,
                                                        pText2.Y - sizeText.Height / 2,
                                                        sizeText.Width,
                                                        sizeText.Height);
                paraText.BoundingRectangle = txtRect;
                center = paraText.BoundingRectangle.Center;
                queue.Enqueue(new TransformRotate(angl, center));
                gr.Transform = queue.GetCompositeMatrix(gr.UnitType);


                Point2D pt = new Point2D();
                pt.X = paraText.BoundingRectangle.Center.X;
                pt.Y = paraText.BoundingRectangle.Center.Y;
                // The box centre is mapped through GetTransformedPoint, and the box is rebuilt
                // around the result at the same measured size.
                pt = GetTransformedPoint(pt);
                txtRect = new Rectangle2D(pt.X - sizeText.Width / 2,
                                                        pt.Y - sizeText.Height / 2,
                                                        sizeText.Width,
                                                        sizeText.Height);
                paraText.BoundingRectangle = txtRect;
                // Converts the label from world to page coordinates for this element and then
                // fills it with the current graphics.
                IxdaLio.CycadDOM.CoordinateConverter.WorldToPage(this, paraText).RenderFill(gr);
                gr.RestoreState(state2);
                // second

                IRenderGraphics gr2 = engine.Graphics;
                IRenderGraphicsState state3 = gr2.SaveState();
                // Repeats the S steps for the L label at pText. The queue still holds the first
                // rotation, so the composite now combines two zero-degree rotations.
                paraText = new ParagraphText("L", BoundingRectangle);
                sizeText = Rendering.MeasureString(engine, paraText.Text);
                Rectangle2D txtRect2 = new Rectangle2D(pText.X - sizeText.Width / 2,
                                                 pText.Y - sizeText.Height / 2,
                                                 sizeText.Width,
                                                 sizeText.Height);
                paraText.BoundingRectangle = txtRect2;
                center = paraText.BoundingRectangle.Center;
                queue.Enqueue(new TransformRotate(angl, center));
                gr.Transform = queue.GetCompositeMatrix(gr2.UnitType);


                pt = new Point2D();
                pt.X = paraText.BoundingRectangle.Center.X;
                pt.Y = paraText.BoundingRectangle.Center.Y;
                pt = GetTransformedPoint(pt);
                txtRect2 = new Rectangle2D(pt.X - sizeText.Width / 2,
                                                        pt.Y - sizeText.Height / 2,
                                                        sizeText.Width,
                                                        sizeText.Height);
                paraText.BoundingRectangle = txtRect2;
                IxdaLio.CycadDOM.CoordinateConverter.WorldToPage(this, paraText).RenderFill(gr2);
                gr.RestoreState(state3);
            }

       }
       

       protected override void  OnAddToDiagram(Document document)
		{
			base.OnAddToDiagram (document);
            // Placement runs each time the element is added to a diagram, after the base handling.
            PositionConnectionPoints();
        }

        protected override void PositionConnectionPoints()
        {
            // Nothing is repositioned unless an Inlet point exists. In block mode, layout is left
            // entirely to PositionConnectionPointsDrawAsABlock.
            if (ConnectionPoints.Contains("Inlet") == true)
            {
                if (DrawAsBlock)
                {
                    PositionConnectionPointsDrawAsABlock();
                }
                else
                {
                    // Each name is checked before the cast, so an element without Cake, Filtrate
                    // or Wash Water simply skips that side.
                    if (ConnectionPoints.Contains("Inlet") == true)
                    {
                        ((ElementPoint)(ConnectionPoints["Inlet"])).PositionType = ElementPointPositionType.TOP;
                    }

                    if (ConnectionPoints.Contains("Cake") == true)
                    {
                        ((ElementPoint)(ConnectionPoints["Cake"])).PositionType = ElementPointPositionType.LEFT;
                    }

                    if (ConnectionPoints.Contains("Filtrate") == true)
                    {
                        ((ElementPoint)(ConnectionPoints["Filtrate"])).PositionType = ElementPointPositionType.RIGHT;
                    }

                    if (ConnectionPoints.Contains("Wash Water") == true)
                    {
                        ((ElementPoint)(ConnectionPoints["Wash Water"])).PositionType = ElementPointPositionType.BOTTOM;
                    }

                }
            }
        }

        public override void XmlProcessUnit(XmlNode node, XmlDocument doc)
        {
            base.XmlProcessUnit(node, doc);
        }
    }
}
