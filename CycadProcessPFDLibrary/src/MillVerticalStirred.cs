/*
 * Draws a process-diagram element as a vector symbol scaled from its bounding rectangle and places
 * its Inlet and Outlet connection points on it. The symbol is a stack of rectangles under a
 * three-segment hood, plus a small side stub whose side follows DirectionLR. DrawShape lets the
 * base class draw first and adds the symbol only when the element has no picture image.
 * Serialization appends a version marker after the base data, and connection points are positioned
 * when the element joins a diagram, with offsets proportional to the element's size.
 */
using System;

using IxdaLio;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.Serialization;
using DorvoTec;

namespace CycadProcessPFDLibrary
{
    /// <summary>
    /// A diagram element whose drawing and port layout are worked out as fractions of its bounding
    /// rectangle, so resizing it rescales the whole symbol.
    /// </summary>
    [CustomElementType("MillVerticalStirred", "Tomlin", "PFD Library")]
    [System.ComponentModel.TypeConverter(typeof(CycadElementTypeConverter))]
    class MillVerticalStirred : MillBase
    	{
		public MillVerticalStirred()
			{
			// Default size is 1.5 wide by 3.0 tall in length units; every drawing fraction and
			// port offset below is relative to this rectangle.
			Size = new Size2D(new MeasurementUnit(1.5,MeasurementUnitType.Length),new MeasurementUnit(3.0,MeasurementUnitType.Length));
			}


        /// <summary>
        /// Used when rebuilding the element from an archive; all state is read by the base class.
        /// </summary>
        [System.ComponentModel.Description("Constructor.")]
        protected MillVerticalStirred(StructuredDeserializationArchive archive) : base(archive)
            {
            }


        [System.ComponentModel.Description("Serializes the object info part for the element.")]
        protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
            {
            // The base data must be written before the version marker, in the same order
            // DeserializeObjectInfo reads them back.
            base.SerializeObjectInfo(archive);

            // The four numbers must match the ReadVersion call in DeserializeObjectInfo, or the
            // archive will not read back.
            archive.WriteVersion(2, 0, 0, 8);
            }


        [System.ComponentModel.Description("Deserializes the object info part for the element.")]
        protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
            {
            base.DeserializeObjectInfo(archive);

            // Reads the marker that SerializeObjectInfo wrote after the base data.
            archive.ReadVersion(2, 0, 0, 8);
            }


        /// <summary>
        /// The class holds no fields of its own, so cloning only needs the base copy.
        /// </summary>
        protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
            {
            base.CloneInternals(shallowCopy,resetNontransferableData);
            }


        protected override void DrawShape(IxdaLio.CycadDOM.IRenderEngine engine)
            {
			// The base drawing comes first, so the symbol below is drawn on top of it.
			base.DrawShape(engine);


            // A picture set on the element replaces the vector symbol.
            if (ElePicture.Image == null)
                {
                DrawSymbol(engine);
                }
            }


		/// <summary>
		/// Draws two pairs of horizontal bars at 0.45 and 0.85 of the height, a central shaft 0.1
		/// width wide from 0.4 to 0.85 of the height, and a helix split around the shaft.
		/// </summary>
		private void DrawFirstSpiral(IxdaLio.CycadDOM.IRenderEngine engine)
			{
			Point2D	topLeft = default(Point2D);
			topLeft.Y = this.BoundingRectangle.Top;
			topLeft.X = this.BoundingRectangle.Left;


			MeasurementUnit	width = default(MeasurementUnit), height = default(MeasurementUnit);
			width = this.BoundingRectangle.Width;
			height = this.BoundingRectangle.Height;


			// Half the shaft width; the bars stop this far from the centre line so they meet the
			// shaft edges.
			MeasurementUnit	smallerDist = width*0.05;


			MeasurementUnit	middleRadius = default(MeasurementUnit);
			middleRadius = width*0.4;


			Point2D	pt1 = default(Point2D);
			Point2D	pt2 = default(Point2D);


			MeasurementUnit middleX = topLeft.X+width/2;


			pt1.X = topLeft.X+width*0.1;
			pt1.Y = topLeft.Y+height*0.45;
			pt2.X = middleX-smallerDist;
			pt2.Y = pt1.Y;


			Line	line = new Line(pt1,pt2);
			Rendering.DrawGeometryPrimitive(engine,line);



			pt1.X = topLeft.X+width*0.9;
			pt1.Y = topLeft.Y+height*0.45;
			pt2.X = middleX+smallerDist;
			pt2.Y = pt1.Y;


			Line	line1 = new Line(pt1,pt2);
			Rendering.DrawGeometryPrimitive(engine,line1);



			pt1.X = topLeft.X+width*0.1;
			pt1.Y = topLeft.Y+height*0.85;
			pt2.X = middleX-smallerDist;
			pt2.Y = pt1.Y;


			Line	line2 = new Line(pt1,pt2);
			Rendering.DrawGeometryPrimitive(engine,line2);



			pt1.X = topLeft.X+width*0.9;
			pt1.Y = topLeft.Y+height*0.85;
			pt2.X = middleX+smallerDist;
			pt2.Y = pt1.Y;


			Line	line3 = new Line(pt1,pt2);
			Rendering.DrawGeometryPrimitive(engine,line3);


			Rectangle2D	spiralrec = new Rectangle2D(topLeft.X+width/2-smallerDist,topLeft.Y+height*0.4
				,smallerDist*2,0.45*height);
			Rendering.DrawGeometryPrimitive(engine,spiralrec);



			Point2D	vertCenter = default(Point2D);
			vertCenter.X = topLeft.X+width/2;
			vertCenter.Y = topLeft.Y+height*0.45;
			CardinalCurve	curve = new CardinalCurve(0.5f);
			// Despite its name, endAng is the step per point, so 20 steps reach acos(0.125), about
			// 1.445 rad. The ratio is always 0.05/0.4 because both distances scale with width,
			// which keeps the acos argument in range.
			double	startAng = 0, endAng = (Math.Acos(smallerDist.Value/middleRadius.Value)-startAng)/20;
			double	ang = 0;


			ang = startAng;
			// Each curve gets 21 points. Y falls 0.4 of the height over a full turn, from 0.45 to
			// 0.85 of the height, matching the bars; X = centre + 0.4w·cos(ang). At the last angle
			// cos is 0.125, so the curve ends at centre + 0.05w, the shaft's right edge.
			for(int st = 0; st<=20; st++)
				{
				ang = startAng + st*endAng;
				Point2D	rC = default(Point2D);
				rC.Y = vertCenter.Y+ang*height*0.4/(2*Math.PI);
				rC.X = vertCenter.X+middleRadius*Math.Cos(ang);
				curve.Add(rC);
				}

			Rendering.DrawGeometryPrimitive(engine,curve);



			// The second curve resumes at acos(-0.125), about 1.696 rad, where X = centre − 0.05w
			// is the shaft's left edge, and runs to 2π. The gap between the two curves is the
			// stretch hidden by the shaft.
			startAng = Math.Acos(-smallerDist.Value/middleRadius.Value);
			endAng = (Math.PI*2-startAng)/20;


			CardinalCurve	curve2 = new CardinalCurve(0.5f);
			for(int st = 0; st<=20; st++)
				{
				ang = startAng + st*endAng;
				Point2D	rC = default(Point2D);
				rC.Y = vertCenter.Y+ang*height*0.4/(2*Math.PI);
				rC.X = vertCenter.X+middleRadius*Math.Cos(ang);
				curve2.Add(rC);
				}

			Rendering.DrawGeometryPrimitive(engine,curve2);


			}


		/// <summary>
		/// Mirror of DrawFirstSpiral: X uses −0.4w·cos(ang), so the helix starts on the left side
		/// of the centre line.
		/// </summary>
		private void DrawSecondSpiral(IxdaLio.CycadDOM.IRenderEngine engine)
			{
			Point2D	topLeft = default(Point2D);
			topLeft.Y = this.BoundingRectangle.Top;
			topLeft.X = this.BoundingRectangle.Left;


			MeasurementUnit	width = default(MeasurementUnit), height = default(MeasurementUnit);
			width = this.BoundingRectangle.Width;
			height = this.BoundingRectangle.Height;


			MeasurementUnit	smallerDist = width*0.05;

			MeasurementUnit	middleRadius = default(MeasurementUnit);
			middleRadius = width*0.4;


			Point2D	vertCenter = default(Point2D);
			vertCenter.X = topLeft.X+width/2;
			vertCenter.Y = topLeft.Y+height*0.45;
			CardinalCurve	curve = new CardinalCurve(0.5f);
			// The first curve runs from 0 to acos(0.125)+π, about 4.587 rad, where −0.4w·cos gives
			// centre + 0.05w, the shaft's right edge.
			double	startAng = 0, endAng = (Math.Acos(smallerDist.Value/middleRadius.Value)+Math.PI-startAng)/20;
			double	ang = 0;


			ang = startAng;
			for(int st = 0; st<=20; st++)
				{
				ang = startAng + st*endAng;
				Point2D	rC = default(Point2D);
				rC.Y = vertCenter.Y+ang*height*0.4/(2*Math.PI);
				rC.X = vertCenter.X+(-middleRadius)*Math.Cos(ang);
				curve.Add(rC);
				}

			Rendering.DrawGeometryPrimitive(engine,curve);



			// The second curve starts at acos(-0.125)+π, about 4.838 rad, where X = centre −
			// 0.05w, and runs to 2π, ending 0.4 of the height below its start.
			startAng = Math.Acos(-smallerDist.Value/middleRadius.Value) + Math.PI;
			endAng = (Math.PI*2-startAng)/20;


			CardinalCurve	curve2 = new CardinalCurve(0.5f);
			for(int st = 0; st<=20; st++)
				{
				ang = startAng + st*endAng;
				Point2D	rC = default(Point2D);
				rC.Y = vertCenter.Y+ang*height*0.4/(2*Math.PI);
				rC.X = vertCenter.X+(-middleRadius)*Math.Cos(ang);
				curve2.Add(rC);
				}

			Rendering.DrawGeometryPrimitive(engine,curve2);


			}


        void	DrawSymbol(IxdaLio.CycadDOM.IRenderEngine engine)
            {
            Point2D     topLeft         = new Point2D();
            Point2D     topRight        = new Point2D(), bottom = new Point2D();


            topLeft.Y = BoundingRectangle.Top;
            topLeft.X = BoundingRectangle.Left;


            MeasurementUnit     width = BoundingRectangle.Width;
            MeasurementUnit     height = BoundingRectangle.Height;


            topRight.X = topLeft.X + width;
            topRight.Y = topLeft.Y + height;


            bottom.X = topLeft.X;
            bottom.Y = topLeft.Y + 0.90 * height;


            // Base plate spanning the full width over the last 10% of the height, from 0.9 to 1.0.
            Rectangle2D    rect = new Rectangle2D(bottom.X, bottom.Y, width, 0.10 * height);
            Rendering.DrawGeometryPrimitive(engine, rect);


			// Main body from 0.05 to 0.95 of the width and 0.4 to 0.9 of the height, so it sits
			// directly on the base plate.
			Rectangle2D    rect1 = new Rectangle2D(topLeft.X+0.05*width, topLeft.Y+height*0.4, width * 0.9, height * 0.5);
			Rendering.DrawGeometryPrimitive(engine, rect1);


			// Band from 0.3 to 0.4 of the height capping the body, 0.1 to 0.9 of the width.
			Rectangle2D    rect2 = new Rectangle2D(topLeft.X+0.1*width, topLeft.Y+height*0.3, width*0.8, height*0.1);
			Rendering.DrawGeometryPrimitive(engine, rect2);



			// Three joined segments, (0.15w,0.3h) to (0.2w,0.2h) to (0.8w,0.2h) to (0.85w,0.3h),
			// forming a hood over the band. topRight and bottom are reused here only as segment
			// endpoints.
			Polyspline poly = new IxdaLio.CycadDOM.Geometry2D.Polyspline();


			topRight.X = topLeft.X+0.15*width;
			topRight.Y = topLeft.Y+height*0.3;
			bottom.X = topLeft.X+0.2*width;
			bottom.Y = topLeft.Y+height*0.2;
			poly.AddToTail(new Line(topRight, bottom));


			topRight.X = topLeft.X+0.2*width;
			topRight.Y = topLeft.Y+height*0.2;
			bottom.X = topLeft.X+0.8*width;
			bottom.Y = topLeft.Y+height*0.2;
			poly.AddToTail(new Line(topRight, bottom));


			topRight.X = topLeft.X+0.8*width;
			topRight.Y = topLeft.Y+height*0.2;
			bottom.X = topLeft.X+0.85*width;
			bottom.Y = topLeft.Y+height*0.3;
			poly.AddToTail(new Line(topRight, bottom));

			Rendering.DrawGeometryPrimitive(engine,poly);






			// The two top blocks stack from 0.2h up to the rectangle's top edge: a 0.2w block over
			// 0.1–0.2 of the height, then a wider 0.3w block over 0 to 0.1.
			Rectangle2D    rect3 = new Rectangle2D(topLeft.X+0.4*width, topLeft.Y+height*0.1, width*0.2, height*0.1);
			Rendering.DrawGeometryPrimitive(engine, rect3);

			Rectangle2D    rect4 = new Rectangle2D(topLeft.X + 0.35 * width, topLeft.Y, width * 0.3, height * 0.1);
			Rendering.DrawGeometryPrimitive(engine, rect4);


			// The stub is 0.1w by 0.05h at 0.35–0.4 of the height, on the right edge for
			// LeftToRight and on the left edge for RightToLeft. Any other DirectionLR value draws
			// no stub.
			if (DirectionLR == eDirectionLR.LeftToRight)
				{
				Rectangle2D    rectC = new Rectangle2D(topLeft.X + 0.9 * width, topLeft.Y + height * 0.35, width * 0.1, height * 0.05);
				Rendering.DrawGeometryPrimitive(engine, rectC);
				}
			else
			if (DirectionLR == eDirectionLR.RightToLeft)
				{
				Rectangle2D    rectC = new Rectangle2D(topLeft.X, topLeft.Y + height * 0.35, width * 0.1, height * 0.05);
				Rendering.DrawGeometryPrimitive(engine, rectC);
				}

			}




        protected override void OnAddToDiagram(Document document)
            {
            base.OnAddToDiagram(document);

            // Ports are placed once the element is in a diagram, so their offsets reflect the
            // current bounding rectangle.
            PositionConnectionPoints();
            }


        protected override void PositionConnectionPoints()
            {
            Point2D     pt = new Point2D();


			// This check gates the whole method: with no Inlet point, the Outlet is not positioned
			// either.
			if(ConnectionPoints.Contains("Inlet")==true)
            if(DrawAsBlock)
                PositionConnectionPointsDrawAsABlock();
            else
                {
                // Unlike the stub in DrawSymbol, the else branch here covers every direction other
                // than LeftToRight.
                if (DirectionLR == eDirectionLR.LeftToRight)
                    {
                    if (ConnectionPoints.Contains("Inlet"))
                        {
                        // The Inlet offset scales with the size. For the default 1.5 x 3.0, it
                        // moves 0.075 right and 0.45 up from the right-middle anchor, which puts
                        // it at the stub at about 0.35 of the height.
                        pt.X = (BoundingRectangle.Right - BoundingRectangle.Left) * 0.05;
                        // Y offsets use Top − Bottom, so they move with the element's height. For
                        // the default 3.0 height, the Outlet offset below is 0.375.
                        pt.Y = (BoundingRectangle.Top - BoundingRectangle.Bottom) * 0.15;
                        ConnectionPoints["Inlet"].PositionType = ElementPointPositionType.RightMiddle;
                        ConnectionPoints["Inlet"].Offset = pt;
                        }

                    if (ConnectionPoints.Contains("Outlet"))
                        {
                        // The Outlet has no horizontal shift: it sits on the middle of the side
                        // opposite the Inlet, offset vertically by 0.125 of the height.
                        pt.X = -(BoundingRectangle.Right - BoundingRectangle.Left) * 0.0;
                        pt.Y = (BoundingRectangle.Top - BoundingRectangle.Bottom) * 0.125;
                        ConnectionPoints["Outlet"].PositionType = ElementPointPositionType.LeftMiddle;
                        ConnectionPoints["Outlet"].Offset = pt;
                        }
                    }
                else
                    {
                    if (ConnectionPoints.Contains("Inlet"))
                        {
                        // The negative X moves the Inlet outward from the left-middle anchor,
                        // mirroring the LeftToRight case.
                        pt.X = -(BoundingRectangle.Right - BoundingRectangle.Left) * 0.05;
                        pt.Y = (BoundingRectangle.Top - BoundingRectangle.Bottom) * 0.15;
                        ConnectionPoints["Inlet"].PositionType = ElementPointPositionType.LeftMiddle;
                        ConnectionPoints["Inlet"].Offset = pt;
                        }

                    if (ConnectionPoints.Contains("Outlet"))
                        {
                        pt.X = -(BoundingRectangle.Right - BoundingRectangle.Left) * 0.0;
                        pt.Y = (BoundingRectangle.Top - BoundingRectangle.Bottom) * 0.125;
                        ConnectionPoints["Outlet"].PositionType = ElementPointPositionType.RightMiddle;
                        ConnectionPoints["Outlet"].Offset = pt;
                        }
                    }
                }
            }
        }
    }
