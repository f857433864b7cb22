/*
 * Draws a forklift symbol as a diagram element. The element starts at 1.5 by 1.5 distance units,
 * saves and loads a version stamp on top of its base-class data, and draws a vector outline scaled
 * to its bounding rectangle when no picture is assigned. DrawShape runs the base drawing first and
 * then DrawSymbol, which places every vertex as a fraction of the bounding rectangle and mirrors
 * the figure when the direction is right-to-left. OnAddToDiagram and OnSizePositionChanged move
 * the size off pixel and percentage units. SerializeObjectInfo and DeserializeObjectInfo must
 * write and read in the same order.
 */
using System;
using System.ComponentModel;

using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.Serialization;
using DorvoTec;

namespace CycadProcessPFDLibrary
{
	/// <summary>
	/// Registers the class as a custom element type in the "PFD Library" family and attaches the
	/// element type converter. The class defines no fields of its own, so everything it stores
	/// comes from PFDLibTagBase plus the version stamp written below.
	/// </summary>
	[CustomElementType("VehicleForklift", "Sample Author", family: "PFD Library"),
	TypeConverter(typeof(CycadElementTypeConverter))]
	public class VehicleForklift : PFDLibTagBase
	{
		public VehicleForklift()
		{
			// The default size is 1.5 by 1.5 in distance units. It is square, so the wheel
			// circles, which are sized from width alone, keep their proportion to the body.
			// OnAddToDiagram sets the same value again if the size is still in pixels.
			Size = new Size2D(new MeasurementUnit(1.5, MeasurementUnitType.Distance), new MeasurementUnit(1.5, MeasurementUnitType.Distance)); 

			Behavior.Protection = Protection.SizePositionProtection;
			Behavior.Protection = Protection.RotationProtection;
		}

		/// <summary>
		/// Restoring constructor: the base constructor does all the reading from the archive,
		/// because this class has no extra state to read.
		/// </summary>
		[Description("Constructor.")]
		protected VehicleForklift(StructuredDeserializationArchive archive)
			:
			base(archive)
		{
		}

		/// <summary>
		///		Serializes the object info part for the element.
		/// </summary>
		[Description("Serializes the object info part for the element.")]
		protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
		{
			// The base data is written first and the version stamp after it. DeserializeObjectInfo
			// reads in that same order.
			base.SerializeObjectInfo(archive);

			// The same four values are passed to ReadVersion in DeserializeObjectInfo, so the
			// write side and the read side stay in step.
			archive.WriteVersion(2, 0, 0, 7);
		}

		/// <summary>
		///		Deserializes the object info part for the element.
		/// </summary>
		[Description("Deserializes the object info part for the element.")]
		protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
		{
			// The base data is read before the version, mirroring SerializeObjectInfo. Swapping
			// these two calls would read the stream out of order.
			base.DeserializeObjectInfo(archive);

			archive.ReadVersion(2, 0, 0, 7);
		}

		/// <summary>
		/// Nothing beyond the base state needs copying, because the class has no fields of its own.
		/// </summary>
		protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		{
			base.CloneInternals(shallowCopy, resetNontransferableData);
		}

		protected override void DrawShape(IRenderEngine engine)
		{
			// The base drawing always runs. The vector symbol below is drawn only as a fallback.
			base.DrawShape(engine);

			// When a picture has been assigned it stands in for the symbol. Only an element
			// without an image gets the forklift outline from DrawSymbol.
			if(ElePicture.Image == null)
			{
				DrawSymbol(engine);
			}
		}

		/// <summary>
		/// Builds the symbol from 36 vertices, each placed as a fraction of the bounding
		/// rectangle's width and height. It then draws lines, six polysplines and four circles in a
		/// fixed back-to-front order. If DirectionLR is neither LeftToRight nor RightToLeft,
		/// neither branch runs and nothing is drawn.
		/// </summary>
		private void DrawSymbol(IRenderEngine engine)
		{
			// All vertex offsets are measured from this corner. The right-to-left branch moves its
			// X to the right edge before using it.
			Point2D topLeft = new Point2D(BoundingRectangle.Left, BoundingRectangle.Top);
			// Width and height scale X and Y separately, so a non-square bounding rectangle
			// stretches the line work. The circles use width for both dimensions.
			MeasurementUnit width = BoundingRectangle.Width;
			MeasurementUnit height = BoundingRectangle.Height;

			Point2D point1 = new Point2D();
			Point2D point2 = new Point2D();
			Point2D point3 = new Point2D();
			Point2D point4 = new Point2D();
			Point2D point5 = new Point2D();
			Point2D point6 = new Point2D();
			Point2D point7 = new Point2D();
			Point2D point8 = new Point2D();
			Point2D point9 = new Point2D();
			Point2D point10 = new Point2D();
			Point2D point11 = new Point2D();
			Point2D point12 = new Point2D();
			Point2D point13 = new Point2D();
			Point2D point14 = new Point2D();
			Point2D point15 = new Point2D();
			Point2D point16 = new Point2D();
			Point2D point17 = new Point2D();
			Point2D point18 = new Point2D();
			Point2D point19 = new Point2D();
			Point2D point20 = new Point2D();
			Point2D point21 = new Point2D();
			Point2D point22 = new Point2D();
			Point2D point23 = new Point2D();
			Point2D point24 = new Point2D();
			Point2D point25 = new Point2D();
			Point2D point26 = new Point2D();
			Point2D point27 = new Point2D();
			Point2D point28 = new Point2D();
			Point2D point29 = new Point2D();
			Point2D point30 = new Point2D();
			Point2D point31 = new Point2D();
			Point2D point32 = new Point2D();
			Point2D point33 = new Point2D();
			Point2D point34 = new Point2D();
			Point2D point35 = new Point2D();
			Point2D point36 = new Point2D();

			// Left-to-right case: X grows from the left edge. For example, with width 1.5 point9.X
			// is Left + 1.5 × 0.4125 = Left + 0.61875.
			if(DirectionLR == eDirectionLR.LeftToRight)
			{
				point1.X = topLeft.X + width * 0.00;
				point1.Y = topLeft.Y + height * 0.905;
				point2.X = topLeft.X + width * 0.0625;
				point2.Y = topLeft.Y + height * 0.881;
				point3.X = topLeft.X + width * 0.25;
				point3.Y = topLeft.Y + height * 0.881;
				point4.X = topLeft.X + width * 0.225;
				point4.Y = topLeft.Y + height * 0.00;
				point5.X = topLeft.X + width * 0.25;
				point5.Y = topLeft.Y + height * 0.00;
				point6.X = topLeft.X + width * 0.275;
				point6.Y = topLeft.Y + height * 0.905;
				point7.X = topLeft.X + width * 0.273;
				point7.Y = topLeft.Y + height * 0.809;
				point8.X = topLeft.X + width * 0.325;
				point8.Y = topLeft.Y + height * 0.833;
				point9.X = topLeft.X + width * 0.4125;
				point9.Y = topLeft.Y + height * 0.405;
				point10.X = topLeft.X + width * 0.271;
				point10.Y = topLeft.Y + height * 0.667;
				point11.X = topLeft.X + width * 0.36;
				point11.Y = topLeft.Y + height * 0.679;
				point12.X = topLeft.X + width * 0.37;
				point12.Y = topLeft.Y + height * 0.619;
				point13.X = topLeft.X + width * 0.45;
				point13.Y = topLeft.Y + height * 0.619;
				point14.X = topLeft.X + width * 0.55;
				point14.Y = topLeft.Y + height * 0.833;
				point15.X = topLeft.X + width * 0.75;
				point15.Y = topLeft.Y + height * 0.833;
				point16.X = topLeft.X + width * 0.75;
				point16.Y = topLeft.Y + height * 0.667;
				point17.X = topLeft.X + width * 1.00;
				point17.Y = topLeft.Y + height * 0.667;
				point18.X = topLeft.X + width * 1.00;
				point18.Y = topLeft.Y + height * 0.881;
				point19.X = topLeft.X + width * 0.45;
				point19.Y = topLeft.Y + height * 0.881;
				point20.X = topLeft.X + width * 0.625;
				point20.Y = topLeft.Y + height * 0.833;
				point21.X = topLeft.X + width * 0.625;
				point21.Y = topLeft.Y + height * 0.714;
				point22.X = topLeft.X + width * 0.75;
				point22.Y = topLeft.Y + height * 0.714;
				point23.X = topLeft.X + width * 0.65;
				point23.Y = topLeft.Y + height * 0.714;
				point24.X = topLeft.X + width * 0.65;
				point24.Y = topLeft.Y + height * 0.675;
				point25.X = topLeft.X + width * 0.715;
				point25.Y = topLeft.Y + height * 0.675;
				point26.X = topLeft.X + width * 0.742;
				point26.Y = topLeft.Y + height * 0.595;
				point27.X = topLeft.X + width * 0.7625;
				point27.Y = topLeft.Y + height * 0.595;
				point28.X = topLeft.X + width * 0.725;
				point28.Y = topLeft.Y + height * 0.714;
				point29.X = topLeft.X + width * 0.375;
				point29.Y = topLeft.Y + height * 0.405;
				point30.X = topLeft.X + width * 0.70;
				point30.Y = topLeft.Y + height * 0.405;
				point31.X = topLeft.X + width * 0.7485;
				point31.Y = topLeft.Y + height * 0.44;
				point32.X = topLeft.X + width * 0.825;
				point32.Y = topLeft.Y + height * 0.667;
				point33.X = topLeft.X + width * 0.475;
				point33.Y = topLeft.Y + height * 0.667;
				point34.X = topLeft.X + width * 0.5125;
				point34.Y = topLeft.Y + height * 0.619;
				point35.X = topLeft.X + width * 0.475;
				point35.Y = topLeft.Y + height * 0.571;
				point36.X = topLeft.X + width * 0.55;
				point36.Y = topLeft.Y + height * 0.655;

				// Small arc of diameter width/10, with its box at 0.65 of the width and 0.405 of
				// the height. It starts at 270 and sweeps 70, and shape6 uses it as the bend
				// between line30 and line33.
				Arc arc1 = new Arc(new Rectangle2D(BoundingRectangle.Left + width * 0.65, BoundingRectangle.Top + height * 0.405, width / 10.0, width / 10.0), 270, 70);

				// Box for the larger wheel, a circle of diameter width/5 whose box starts at 0.30
				// of the width and 0.805 of the height.
				Rectangle2D rectangle1 = new Rectangle2D(BoundingRectangle.Left + width * 0.30, BoundingRectangle.Top + height * 0.805, width / 5.0, width / 5.0);
				Arc arc2 = new Arc(rectangle1, 0, 360);

				// Hub of the larger wheel: a width/9 circle centred on rectangle1's centre.
				// Subtracting half the diameter from the centre gives its top-left corner.
				Arc arc3 = new Arc(new Rectangle2D(rectangle1.Center.X - width / 9.0 / 2.0, rectangle1.Center.Y - width / 9.0 / 2.0, width / 9.0, width / 9.0), 0, 360);

				// Box for the smaller wheel, a circle of diameter width/6 whose box starts at 0.80
				// of the width and 0.835 of the height.
				Rectangle2D rectangle4 = new Rectangle2D(BoundingRectangle.Left + width * 0.80, BoundingRectangle.Top + height * 0.835, width / 6.0, width / 6.0);
				Arc arc5 = new Arc(rectangle4, 0, 360);

				// Hub of the smaller wheel: a width/10.8 circle centred on rectangle4's centre in
				// the same way as arc3.
				Arc arc6 = new Arc(new Rectangle2D(rectangle4.Center.X - width / 10.8 / 2.0, rectangle4.Center.Y - width / 10.8 / 2.0, width / 10.8, width / 10.8), 0, 360);

				Line line1 = new Line(point1, point2);
				Line line2 = new Line(point2, point3);
				Line line3 = new Line(point3, point4);
				Line line4 = new Line(point4, point5);
				Line line5 = new Line(point5, point6);
				Line line6 = new Line(point6, point1);

				Line line8 = new Line(point7, point8);
				Line line9 = new Line(point8, point9);

				Line line11 = new Line(point10, point11);
				Line line12 = new Line(point12, point13);
				Line line13 = new Line(point13, point14);
				Line line14 = new Line(point14, point15);
				Line line15 = new Line(point15, point16);
				Line line16 = new Line(point16, point17);
				Line line17 = new Line(point17, point18);
				Line line18 = new Line(point18, point19);

				Line line20 = new Line(point20, point21);
				Line line21 = new Line(point21, point22);

				Line line23 = new Line(point23, point24);
				Line line24 = new Line(point24, point25);
				Line line25 = new Line(point25, point26);
				Line line26 = new Line(point26, point27);
				Line line27 = new Line(point27, point28);

				Line line30 = new Line(point29, point30);

				Line line33 = new Line(point31, point32);

				Line line37 = new Line(point33, point34);

				Line line39 = new Line(point35, point36);

				// CloseFigure marks shape1 and shape5 as closed. The other polysplines are left
				// open.
				Polyspline shape1 = new Polyspline();
				shape1.AddToTail(line1);
				shape1.AddToTail(line2);
				shape1.AddToTail(line3);
				shape1.AddToTail(line4);
				shape1.AddToTail(line5);
				shape1.AddToTail(line6);
				shape1.CloseFigure();

				Polyspline shape2 = new Polyspline();
				shape2.AddToTail(line8);
				shape2.AddToTail(line9);

				Polyspline shape3 = new Polyspline();
				shape3.AddToTail(line12);
				shape3.AddToTail(line13);
				shape3.AddToTail(line14);
				shape3.AddToTail(line15);
				shape3.AddToTail(line16);
				shape3.AddToTail(line17);
				shape3.AddToTail(line18);

				Polyspline shape4 = new Polyspline();
				shape4.AddToTail(line20);
				shape4.AddToTail(line21);

				Polyspline shape5 = new Polyspline();
				shape5.AddToTail(line23);
				shape5.AddToTail(line24);
				shape5.AddToTail(line25);
				shape5.AddToTail(line26);
				shape5.AddToTail(line27);
				shape5.CloseFigure();

				// shape6 joins line30, arc1 and line33 into one stroke, so they are drawn as one
				// outline.
				Polyspline shape6 = new Polyspline();
				shape6.AddToTail(line30);
				shape6.AddToTail(arc1);
				shape6.AddToTail(line33);

				// Later calls paint over earlier ones. For each shape the fill comes before its
				// outline so the outline stays visible. The wheels come near the end so they sit
				// on top of the body, and each hub follows its wheel so it shows inside it.
				Rendering.FillGeometryPrimitive(engine, shape1);
				Rendering.DrawGeometryPrimitive(engine, shape1);
				Rendering.DrawGeometryPrimitive(engine, shape2);
				Rendering.DrawGeometryPrimitive(engine, line11);
				Rendering.FillGeometryPrimitive(engine, shape3);
				Rendering.DrawGeometryPrimitive(engine, shape3);
				Rendering.FillGeometryPrimitive(engine, shape4);
				Rendering.DrawGeometryPrimitive(engine, shape4);
				// shape2, line11 and shape6 are only stroked, never filled.
				Rendering.DrawGeometryPrimitive(engine, shape6);
				Rendering.FillGeometryPrimitive(engine, shape5);
				Rendering.DrawGeometryPrimitive(engine, shape5);
				Rendering.FillGeometryPrimitive(engine, arc2);
				Rendering.DrawGeometryPrimitive(engine, arc2);
				Rendering.FillGeometryPrimitive(engine, arc3);
				Rendering.DrawGeometryPrimitive(engine, arc3);
				Rendering.FillGeometryPrimitive(engine, arc5);
				Rendering.DrawGeometryPrimitive(engine, arc5);
				Rendering.FillGeometryPrimitive(engine, arc6);
				Rendering.DrawGeometryPrimitive(engine, arc6);
				Rendering.DrawGeometryPrimitive(engine, line37);
				Rendering.DrawGeometryPrimitive(engine, line39);
			}
			else if(DirectionLR == eDirectionLR.RightToLeft)
			{
				// Right-to-left case: topLeft.X moves to the right edge and every X fraction is
				// subtracted instead of added. This mirrors the figure. With width 1.5, point3
				// lands at Right - 0.375, which equals Left + 1.125.
				topLeft.X = topLeft.X + width;

				point1.X = topLeft.X - width * 0.00;
				point1.Y = topLeft.Y + height * 0.905;
				point2.X = topLeft.X - width * 0.0625;
				point2.Y = topLeft.Y + height * 0.881;
				point3.X = topLeft.X - width * 0.25;
				point3.Y = topLeft.Y + height * 0.881;
				point4.X = topLeft.X - width * 0.225;
				point4.Y = topLeft.Y + height * 0.00;
				point5.X = topLeft.X - width * 0.25;
				point5.Y = topLeft.Y + height * 0.00;
				point6.X = topLeft.X - width * 0.275;
				point6.Y = topLeft.Y + height * 0.905;
				point7.X = topLeft.X - width * 0.273;
				point7.Y = topLeft.Y + height * 0.809;
				point8.X = topLeft.X - width * 0.325;
				point8.Y = topLeft.Y + height * 0.833;
				point9.X = topLeft.X - width * 0.4125;
				point9.Y = topLeft.Y + height * 0.405;
				point10.X = topLeft.X - width * 0.271;
				point10.Y = topLeft.Y + height * 0.667;
				point11.X = topLeft.X - width * 0.36;
				point11.Y = topLeft.Y + height * 0.679;
				point12.X = topLeft.X - width * 0.37;
				point12.Y = topLeft.Y + height * 0.619;
				point13.X = topLeft.X - width * 0.45;
				point13.Y = topLeft.Y + height * 0.619;
				point14.X = topLeft.X - width * 0.55;
				point14.Y = topLeft.Y + height * 0.833;
				point15.X = topLeft.X - width * 0.75;
				point15.Y = topLeft.Y + height * 0.833;
				point16.X = topLeft.X - width * 0.75;
				point16.Y = topLeft.Y + height * 0.667;
				point17.X = topLeft.X - width * 1.00;
				point17.Y = topLeft.Y + height * 0.667;
				point18.X = topLeft.X - width * 1.00;
				point18.Y = topLeft.Y + height * 0.881;
				point19.X = topLeft.X - width * 0.45;
				point19.Y = topLeft.Y + height * 0.881;
				point20.X = topLeft.X - width * 0.625;
				point20.Y = topLeft.Y + height * 0.833;
				point21.X = topLeft.X - width * 0.625;
				point21.Y = topLeft.Y + height * 0.714;
				point22.X = topLeft.X - width * 0.75;
				point22.Y = topLeft.Y + height * 0.714;
				point23.X = topLeft.X - width * 0.65;
				point23.Y = topLeft.Y + height * 0.714;
				point24.X = topLeft.X - width * 0.65;
				point24.Y = topLeft.Y + height * 0.675;
				point25.X = topLeft.X - width * 0.715;
				point25.Y = topLeft.Y + height * 0.675;
				point26.X = topLeft.X - width * 0.742;
				point26.Y = topLeft.Y + height * 0.595;
				point27.X = topLeft.X - width * 0.7625;
				point27.Y = topLeft.Y + height * 0.595;
				point28.X = topLeft.X - width * 0.725;
				point28.Y = topLeft.Y + height * 0.714;
				point29.X = topLeft.X - width * 0.375;
				point29.Y = topLeft.Y + height * 0.405;
				point30.X = topLeft.X - width * 0.70;
				point30.Y = topLeft.Y + height * 0.405;
				point31.X = topLeft.X - width * 0.7485;
				point31.Y = topLeft.Y + height * 0.44;
				point32.X = topLeft.X - width * 0.825;
				point32.Y = topLeft.Y + height * 0.667;
				point33.X = topLeft.X - width * 0.475;
				point33.Y = topLeft.Y + height * 0.667;
				point34.X = topLeft.X - width * 0.5125;
				point34.Y = topLeft.Y + height * 0.619;
				point35.X = topLeft.X - width * 0.475;
				point35.Y = topLeft.Y + height * 0.571;
				point36.X = topLeft.X - width * 0.55;
				point36.Y = topLeft.Y + height * 0.655;

				// The arcs and circles are positioned from BoundingRectangle.Left rather than the
				// shifted topLeft, so their boxes are mirrored by hand as 1 - left fraction - box
				// width. For arc1 that gives 1 - 0.65 - 0.1 = 0.25, written here as 0.35 -
				// width/10. The sweep is negated to -70 so the bend turns the other way.
				Arc arc1 = new Arc(new Rectangle2D(BoundingRectangle.Left + width * 0.35 - width / 10.0, BoundingRectangle.Top + height * 0.405, width / 10.0, width / 10.0), 270, -70);

				// Mirrored box of the larger wheel: 1 - 0.30 - 0.2 = 0.5. The fraction written
				// here is that result in floating point.
				Rectangle2D rectangle1 = new Rectangle2D(BoundingRectangle.Left + width * 0.49999999999999994, BoundingRectangle.Top + height * 0.805, width / 5.0, width / 5.0);
				Arc arc2 = new Arc(rectangle1, 0, 360);

				Arc arc3 = new Arc(new Rectangle2D(rectangle1.Center.X - width / 9.0 / 2.0, rectangle1.Center.Y - width / 9.0 / 2.0, width / 9.0, width / 9.0), 0, 360);

				// Mirrored box of the smaller wheel: 1 - 0.80 - 1/6 ≈ 0.0333. The Y offset and
				// both hub computations stay unchanged.
				Rectangle2D rectangle4 = new Rectangle2D(BoundingRectangle.Left + width * 0.0333333333333333, BoundingRectangle.Top + height * 0.835, width / 6.0, width / 6.0);
				Arc arc5 = new Arc(rectangle4, 0, 360);

				Arc arc6 = new Arc(new Rectangle2D(rectangle4.Center.X - width / 10.8 / 2.0, rectangle4.Center.Y - width / 10.8 / 2.0, width / 10.8, width / 10.8), 0, 360);

				// From here on the lines, polysplines and draw order repeat the left-to-right
				// branch exactly. Only the mirrored points and arcs differ, so any change to one
				// branch must be made to both.
				Line line1 = new Line(point1, point2);
				Line line2 = new Line(point2, point3);
				Line line3 = new Line(point3, point4);
				Line line4 = new Line(point4, point5);
				Line line5 = new Line(point5, point6);
				Line line6 = new Line(point6, point1);

				Line line8 = new Line(point7, point8);
				Line line9 = new Line(point8, point9);

				Line line11 = new Line(point10, point11);
				Line line12 = new Line(point12, point13);
				Line line13 = new Line(point13, point14);
				Line line14 = new Line(point14, point15);
				Line line15 = new Line(point15, point16);
				Line line16 = new Line(point16, point17);
				Line line17 = new Line(point17, point18);
				Line line18 = new Line(point18, point19);

				Line line20 = new Line(point20, point21);
				Line line21 = new Line(point21, point22);

				Line line23 = new Line(point23, point24);
				Line line24 = new Line(point24, point25);
				Line line25 = new Line(point25, point26);
				Line line26 = new Line(point26, point27);
				Line line27 = new Line(point27, point28);

				Line line30 = new Line(point29, point30);

				Line line33 = new Line(point31, point32);

				Line line37 = new Line(point33, point34);

				Line line39 = new Line(point35, point36);

				Polyspline shape1 = new Polyspline();
				shape1.AddToTail(line1);
				shape1.AddToTail(line2);
				shape1.AddToTail(line3);
				shape1.AddToTail(line4);
				shape1.AddToTail(line5);
				shape1.AddToTail(line6);
				shape1.CloseFigure();

				Polyspline shape2 = new Polyspline();
				shape2.AddToTail(line8);
				shape2.AddToTail(line9);

				Polyspline shape3 = new Polyspline();
				shape3.AddToTail(line12);
				shape3.AddToTail(line13);
				shape3.AddToTail(line14);
				shape3.AddToTail(line15);
				shape3.AddToTail(line16);
				shape3.AddToTail(line17);
				shape3.AddToTail(line18);

				Polyspline shape4 = new Polyspline();
				shape4.AddToTail(line20);
				shape4.AddToTail(line21);

				Polyspline shape5 = new Polyspline();
				shape5.AddToTail(line23);
				shape5.AddToTail(line24);
				shape5.AddToTail(line25);
				shape5.AddToTail(line26);
				shape5.AddToTail(line27);
				shape5.CloseFigure();

				Polyspline shape6 = new Polyspline();
				shape6.AddToTail(line30);
				shape6.AddToTail(arc1);
				shape6.AddToTail(line33);

				Rendering.FillGeometryPrimitive(engine, shape1);
				Rendering.DrawGeometryPrimitive(engine, shape1);
				Rendering.DrawGeometryPrimitive(engine, shape2);
				Rendering.DrawGeometryPrimitive(engine, line11);
				Rendering.FillGeometryPrimitive(engine, shape3);
				Rendering.DrawGeometryPrimitive(engine, shape3);
				Rendering.FillGeometryPrimitive(engine, shape4);
				Rendering.DrawGeometryPrimitive(engine, shape4);
				Rendering.DrawGeometryPrimitive(engine, shape6);
				Rendering.FillGeometryPrimitive(engine, shape5);
				Rendering.DrawGeometryPrimitive(engine, shape5);
				Rendering.FillGeometryPrimitive(engine, arc2);
				Rendering.DrawGeometryPrimitive(engine, arc2);
				Rendering.FillGeometryPrimitive(engine, arc3);
				Rendering.DrawGeometryPrimitive(engine, arc3);
				Rendering.FillGeometryPrimitive(engine, arc5);
				Rendering.DrawGeometryPrimitive(engine, arc5);
				Rendering.FillGeometryPrimitive(engine, arc6);
				Rendering.DrawGeometryPrimitive(engine, arc6);
				Rendering.DrawGeometryPrimitive(engine, line37);
				Rendering.DrawGeometryPrimitive(engine, line39);
			}
		}

		protected override void OnAddToDiagram(Document document)
		{
			base.OnAddToDiagram(document);

			// A size still in pixels (not sized yet) is replaced by the 1.5 by 1.5 default distance size once the
			// element joins a diagram.
			if(Size.GetUnitType() == MeasurementUnitType.Pixel)
			{
				Size = new Size2D(new MeasurementUnit(1.5, MeasurementUnitType.Distance), new MeasurementUnit(1.5, MeasurementUnitType.Distance)); 
			}
		}

		protected override void OnSizePositionChanged(EventArgs e)
		{
			base.OnSizePositionChanged(e);

			// After the base handles a size or position change, a size that has ended up in
			// percentage units is given the Distance unit type. This keeps it on the same unit
			// type as the constructor default.
			if(Size.GetUnitType() == MeasurementUnitType.Percentage)
			{
				Size.SetUnitType(MeasurementUnitType.Distance);
			}
		}
	}
}
