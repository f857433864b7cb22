/*
 * Draws a four-compartment flotation cell symbol on a process diagram, saves and loads itself, and
 * places its Feed and Tailings connection points. FlotationBase does most of the work, and this
 * class overrides only a few hooks. DrawShape calls the base drawing first and then draws the
 * vector symbol only when no picture image is set. OnAddToDiagram and OnSizePositionChanged both
 * end by calling PositionConnectionPoints, so the points follow every resize or move.
 * Serialization adds one version stamp after the base object info, and the reader must read it
 * back at the same point.
 */
using System;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.Serialization;
using System.Xml;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using DorvoTec;
using FarPoint.Win.Spread.CellType;

namespace CycadProcessPFDLibrary
{
	/// <summary>
	/// The attributes link the class to custom element registration and to a type converter. The
	/// class declares no fields, so all of its state lives in FlotationBase.
	/// </summary>
	[CustomElementType("FlotationCellAnglo", "Syterix", "PFD Library")]
	[TypeConverter(typeof(CycadElementTypeConverter))]
	internal class FlotationCellAnglo : FlotationBase
	{
		#region Construction/Initialization

		///	<summary>Constructor</summary>
		public FlotationCellAnglo()
			: base ()
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="archive">
		/// Archive containing the items to be loaded.
		/// </param>
		[Description("Constructor.")]
		protected FlotationCellAnglo( StructuredDeserializationArchive archive )
			: base( archive )
		{
		}
		#endregion Construction/Initialization

		#region Cloning
		/// <summary>
		/// Copy the property values of another <see cref="BaseObject"/> to this instance.
		/// </summary>
		/// <param name="shallowCopy">
		/// Reference to another BaseObject whose object properties are to be copied.
		/// </param>
		/// <param name="resetNontransferableData">
		/// <para>If true, non-transferable data will be reset to default values; if false
		/// then non-transferable data is retained from original object.</para>
		/// <para>Non-transferable data refers to properties that should be unique to each object.
		/// In this context, it refers mainly to Id and Name, but could also include properties such as 
		/// reference to a parent object.</para>
		/// </param>
		protected override void CloneInternals( BaseObject shallowCopy, bool resetNontransferableData )
		{
			// The class has no fields of its own, so the base copy covers the whole clone.
			base.CloneInternals( shallowCopy, resetNontransferableData );
		}
		#endregion Cloning
		#region Serialization
		/// <summary>
		/// Serializes the object info part for the element.
		/// </summary>
		/// <param name="archive">
		/// The serialization archive to use.
		/// </param>
		[Description("Serializes the object info part for the element.")]
		protected override void SerializeObjectInfo( StructuredSerializationArchive archive )
		{
			base.SerializeObjectInfo( archive );
			// The stamp is written after the base object info. DeserializeObjectInfo reads the
			// same four numbers at the same place, so a change here must be matched there or
			// loading will fall out of step.
			archive.WriteVersion( 2, 0, 0, 7 );
		}

		/// <summary>
		/// Deserializes the object info part for the element.
		/// </summary>
		/// <param name="archive">
		/// The archive to use.
		/// </param>
		[Description("Deserializes the object info part for the element.")]
		protected override void DeserializeObjectInfo( StructuredDeserializationArchive archive )
		{
			base.DeserializeObjectInfo( archive );
			// This mirrors the writer: the base info is read first, then the version written by
			// SerializeObjectInfo.
			archive.ReadVersion( 2, 0, 0, 7 );
		}
		#endregion Serialization
		#region Drawing
		/// <summary>
		/// Draws the shape, overriding the base implementation.
		/// </summary>
		/// <param name="engine">
		/// The rendering engine to use.
		/// </param>
		protected override void DrawShape( IRenderEngine engine )
		{
			base.DrawShape( engine );
			// The base drawing runs first, and the vector symbol is drawn only when no picture
			// image is set, so an assigned image replaces it.
			if (ElePicture.Image == null)
			{
				DrawSymbol( engine );
			}
		}

		/// <summary>
		/// Draws the flotation cell symbol.
		/// </summary>
		/// <param name="engine">
		/// The rendering engine to use.
		/// </param>
		private void DrawSymbol( IRenderEngine engine )
		{
			// Every coordinate is a fraction of the bounding rectangle measured from its top-left
			// corner. With the 2 × 1 inch default, w * 0.25 is 0.5 inch and h * 0.61 is 0.61 inch.
			Point2D pos = new Point2D(
			BoundingRectangle.Left,
			BoundingRectangle.Top);
			MeasurementUnit w = BoundingRectangle.Width;
			MeasurementUnit h = BoundingRectangle.Height;

			// Point34 to Point37 are only given values inside the arrow loop. Point13 is also
			// reassigned there.
			Point2D Point1 = new Point2D();
			Point2D Point2 = new Point2D();
			Point2D Point3 = new Point2D();
			Point2D Point4 = new Point2D();
			Point2D Point5 = new Point2D();
			Point2D Point6 = new Point2D();
			Point2D Point7 = new Point2D();
			Point2D Point8 = new Point2D();
			Point2D Point9 = new Point2D();
			Point2D Point10 = new Point2D();
			Point2D Point11 = new Point2D();
			Point2D Point12 = new Point2D();
			Point2D Point13 = new Point2D();
			Point2D Point14 = new Point2D();
			Point2D Point15 = new Point2D();
			Point2D Point16 = new Point2D();
			Point2D Point17 = new Point2D();
			Point2D Point18 = new Point2D();
			Point2D Point19 = new Point2D();
			Point2D Point20 = new Point2D();
			Point2D Point21 = new Point2D();
			Point2D Point22 = new Point2D();
			Point2D Point23 = new Point2D();
			Point2D Point24 = new Point2D();
			Point2D Point25 = new Point2D();
			Point2D Point26 = new Point2D();
			Point2D Point27 = new Point2D();
			Point2D Point28 = new Point2D();
			Point2D Point29 = new Point2D();
			Point2D Point30 = new Point2D();
			Point2D Point31 = new Point2D();
			Point2D Point32 = new Point2D();
			Point2D Point33 = new Point2D();
			Point2D Point34 = new Point2D();
			Point2D Point35 = new Point2D();
			Point2D Point36 = new Point2D();
			Point2D Point37 = new Point2D();
			Point2D Point60 = new Point2D();



			// Points 1 to 4 are the tank rectangle, spanning the full width and the top 61% of the
			// height.
			Point1.X = pos.X;
			Point1.Y = pos.Y;

			Point2.X = pos.X + w;
			Point2.Y = pos.Y;

			Point3.X = pos.X + w;
			Point3.Y = pos.Y + h * 0.61;

			Point4.X = pos.X;
			Point4.Y = pos.Y + h * 0.61;


			// Points 5 to 10 make vertical dividers at a quarter, a half and three quarters of the
			// width, which split the tank into four compartments.
			Point5.X = pos.X + w * 0.25;
			Point5.Y = pos.Y;

			Point6.X = pos.X + w * 0.25;
			Point6.Y = pos.Y + h * 0.61;


			Point7.X = pos.X + w * 0.5;
			Point7.Y = pos.Y;

			Point8.X = pos.X + w * 0.5;
			Point8.Y = pos.Y + h * 0.61;

			Point9.X = pos.X + w * 0.75;
			Point9.Y = pos.Y;

			Point10.X = pos.X + w * 0.75;
			Point10.Y = pos.Y + h * 0.61;

			// Points 11 to 30 form four open five-point outlines, one per compartment. The first
			// runs down from 0.025h to 0.17h at 0.02w, slopes to 0.47h at the compartment centre
			// 0.125w, and rises back at 0.23w. Each later outline is the same shape shifted by
			// 0.25w.
			Point11.X = pos.X + w * 0.02;
			Point11.Y = pos.Y + h * 0.025;

			Point12.X = pos.X + w * 0.02;
			Point12.Y = pos.Y + h * 0.17;

			Point13.X = pos.X + w * 0.125;
			Point13.Y = pos.Y + h * 0.47;

			Point14.X = pos.X + w * 0.23;
			Point14.Y = pos.Y + h * 0.17;

			Point15.X = pos.X + w * 0.23;
			Point15.Y = pos.Y + h * 0.025;

			Point16.X = pos.X + w * 0.27;
			Point16.Y = pos.Y + h * 0.025;

			Point17.X = pos.X + w * 0.27;
			Point17.Y = pos.Y + h * 0.17;

			Point18.X = pos.X + w * 0.375;
			Point18.Y = pos.Y + h * 0.47;

			Point19.X = pos.X + w * 0.48;
			Point19.Y = pos.Y + h * 0.17;

			Point20.X = pos.X + w * 0.48;
			Point20.Y = pos.Y + h * 0.025;

			Point21.X = pos.X + w * 0.52;
			Point21.Y = pos.Y + h * 0.025;

			Point22.X = pos.X + w * 0.52;
			Point22.Y = pos.Y + h * 0.17;

			Point23.X = pos.X + w * 0.625;
			Point23.Y = pos.Y + h * 0.47;

			Point24.X = pos.X + w * 0.73;
			Point24.Y = pos.Y + h * 0.17;

			Point25.X = pos.X + w * 0.73;
			Point25.Y = pos.Y + h * 0.025;

			Point26.X = pos.X + w * 0.77;
			Point26.Y = pos.Y + h * 0.025;

			Point27.X = pos.X + w * 0.77;
			Point27.Y = pos.Y + h * 0.17;

			Point28.X = pos.X + w * 0.875;
			Point28.Y = pos.Y + h * 0.47;

			Point29.X = pos.X + w * 0.98;
			Point29.Y = pos.Y + h * 0.17;

			Point30.X = pos.X + w * 0.98;
			Point30.Y = pos.Y + h * 0.025;

			// Points 31 to 33 are a triangle below the tank: its top edge runs from 0.07w to 0.93w
			// at 0.83h and its apex is at the bottom centre. Point60 sits on the middle of that
			// top edge.
			Point31.X = pos.X + w * 0.07;
			Point31.Y = pos.Y + h * 0.83;

			Point32.X = pos.X + w * 0.93;
			Point32.Y = pos.Y + h * 0.83;

			Point33.X = pos.X + w * 0.5;
			Point33.Y = pos.Y + h;


			Point60.X = pos.X + w * 0.5;
			Point60.Y = pos.Y + h * 0.83;

			Line Line1 = new Line(Point1, Point2);
			Line Line2 = new Line(Point2, Point3);
			Line Line3 = new Line(Point3, Point4);
			Line Line4 = new Line(Point4, Point1);


			Line Line5 = new Line(Point5, Point6);

			Line Line6 = new Line(Point7, Point8);

			Line Line7 = new Line(Point9, Point10);

			Line Line8 = new Line(Point11, Point12);
			Line Line9 = new Line(Point12, Point13);
			Line Line10 = new Line(Point13, Point14);
			Line Line11 = new Line(Point14, Point15);

			Line Line12 = new Line(Point16, Point17);
			Line Line13 = new Line(Point17, Point18);
			Line Line14 = new Line(Point18, Point19);
			Line Line15 = new Line(Point19, Point20);

			Line Line16 = new Line(Point21, Point22);
			Line Line17 = new Line(Point22, Point23);
			Line Line18 = new Line(Point23, Point24);
			Line Line19 = new Line(Point24, Point25);

			Line Line20 = new Line(Point26, Point27);
			Line Line21 = new Line(Point27, Point28);
			Line Line22 = new Line(Point28, Point29);
			Line Line23 = new Line(Point29, Point30);

			Line Line24 = new Line(Point31, Point32);
			Line Line25 = new Line(Point32, Point33);
			Line Line26 = new Line(Point33, Point31);

			Line Line28 = new Line(Point33, Point60);

			// Only the rectangle and the triangle are closed figures. The four compartment
			// outlines stay open and are only stroked.
			Polyspline polyspline1 = new Polyspline();
			polyspline1.AddToTail(Line1);
			polyspline1.AddToTail(Line2);
			polyspline1.AddToTail(Line3);
			polyspline1.AddToTail(Line4);
			polyspline1.CloseFigure();

			Polyspline polyspline2 = new Polyspline();
			polyspline2.AddToTail(Line8);
			polyspline2.AddToTail(Line9);
			polyspline2.AddToTail(Line10);
			polyspline2.AddToTail(Line11);

			Polyspline polyspline3 = new Polyspline();
			polyspline3.AddToTail(Line12);
			polyspline3.AddToTail(Line13);
			polyspline3.AddToTail(Line14);
			polyspline3.AddToTail(Line15);

			Polyspline polyspline4 = new Polyspline();
			polyspline4.AddToTail(Line16);
			polyspline4.AddToTail(Line17);
			polyspline4.AddToTail(Line18);
			polyspline4.AddToTail(Line19);

			Polyspline polyspline5 = new Polyspline();
			polyspline5.AddToTail(Line20);
			polyspline5.AddToTail(Line21);
			polyspline5.AddToTail(Line22);
			polyspline5.AddToTail(Line23);

			Polyspline polyspline6 = new Polyspline();
			polyspline6.AddToTail(Line24);
			polyspline6.AddToTail(Line25);
			polyspline6.AddToTail(Line26);
			polyspline6.CloseFigure();


			// The rectangle is filled before it is outlined, so the outline stays visible on top
			// of the fill.
			Rendering.FillGeometryPrimitive(engine, polyspline1);
			Rendering.DrawGeometryPrimitive(engine, polyspline1);
			Rendering.DrawGeometryPrimitive(engine, Line5);

			Rendering.DrawGeometryPrimitive(engine, Line6);

			Rendering.DrawGeometryPrimitive(engine, Line7);


			Rendering.DrawGeometryPrimitive(engine, polyspline2);

			Rendering.DrawGeometryPrimitive(engine, polyspline3);

			Rendering.DrawGeometryPrimitive(engine, polyspline4);

			Rendering.DrawGeometryPrimitive(engine, polyspline5);


			// The style starts as a copy of the element's own style and is then changed.
			// Everything drawn inside this block uses the 0.4 point outline and the black fill.
			using (Style style = new Style())
			{
				Style.CopyValue(style);

				style.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.4, MeasurementUnitType.USPoints));
				style.FillProperties.Color = Color.Black;

				engine.Graphics.SetStyle(style);





				// The loop runs four times, once per compartment, and adds i × 0.25w to each x.
				// For i = 3 the increment is 0.75w, which puts the shaft at 0.875w, the same x as
				// Point28.
				for (int i = 0; i < 4; i++)
				{
					MeasurementUnit increment = i * 0.25 * w;

					// The shaft runs from the bottom of the compartment outline (0.47h) down to
					// 0.83h, the top edge of the triangle.
					Point13.X = pos.X + w * 0.125 + increment;
					Point13.Y = pos.Y + h * 0.47;

					Point37.X = pos.X + w * 0.125 + increment;
					Point37.Y = pos.Y + h * 0.83;

					Point35.X = pos.X + w * 0.125 + increment;
					Point35.Y = pos.Y + h * 0.81;

					// The arrowhead is 0.015w wide (0.1175w to 0.1325w) at 0.75h and tapers to a
					// tip at 0.81h. At w = 2 inches its base is 0.03 inch.
					Point34.X = pos.X + w * 0.1175 + increment;
					Point34.Y = pos.Y + h * 0.75;

					Point36.X = pos.X + w * 0.1325 + increment;
					Point36.Y = pos.Y + h * 0.75;

					Line Line27 = new Line(Point13, Point37);

					Line Line29 = new Line(Point34, Point35);
					Line Line30 = new Line(Point35, Point36);
					Line Line31 = new Line(Point36, Point34);

					Rendering.DrawGeometryPrimitive(engine, Line27);

					Polyspline Polyspline7 = new Polyspline();
					Polyspline7.AddToTail(Line29);
					Polyspline7.AddToTail(Line30);
					Polyspline7.AddToTail(Line31);
					Polyspline7.CloseFigure();

					Rendering.DrawGeometryPrimitive(engine, Polyspline7);

					// The arrowhead is stroked before it is filled, the reverse of the rectangle's
					// order, so the black fill is painted over its outline.
					Rendering.FillGeometryPrimitive(engine, Polyspline7);
				}
			}
			// This style is copied from the element's style again rather than from the first one.
			// The 0.4 point weight and black fill therefore do not carry over, and only round
			// joins and a white fill are set.
			using (Style style = new Style())
			{
				Style.CopyValue(style);
				style.OutlineProperties.JoinStyle = LineJoinStyle.Round;
				style.FillProperties.Color = Color.White;

				engine.Graphics.SetStyle(style);

				// The triangle is drawn after the shafts, so its top edge lies over the shaft ends
				// at 0.83h.
				Rendering.DrawGeometryPrimitive(engine, polyspline6);

				// Line28 runs from the triangle's apex straight up to the middle of its top edge.
				Rendering.DrawGeometryPrimitive(engine, Line28);
			}

		}
		#endregion Drawing

		protected override void OnAddToDiagram(Document document)
		{
			// The size check below runs after the base has handled the addition.
			base.OnAddToDiagram(document);
			// The 2 × 1 inch default is applied only while the size is still in pixels (not sized yet). A
			// size the user has already set in real units is kept.
			if (Size.GetUnitType() == MeasurementUnitType.Pixel)
				Size = new Size2D(new MeasurementUnit(2, MeasurementUnitType.Inch), new MeasurementUnit(1, MeasurementUnitType.Inch));
			// The points are positioned after any default size is applied, so their offsets use
			// the final bounding rectangle.
			PositionConnectionPoints();
		}
		protected override void OnSizePositionChanged(EventArgs e)
		{
			base.OnSizePositionChanged(e);
			// A size held in diagram units is switched to feet, and the points are then
			// repositioned for the new rectangle.
			if (Size.GetUnitType() == MeasurementUnitType.Diagram)
				Size.SetUnitType(MeasurementUnitType.Foot);
			PositionConnectionPoints();
		}

		public override void XmlProcessUnit(XmlNode node, XmlDocument doc)
		{
			// Only the base processing runs; this class handles no XML of its own.
			base.XmlProcessUnit(node, doc);
		}

		protected override void PositionConnectionPoints()
		{
			// Nothing is positioned unless a Feed point exists. A Tailings point alone is left
			// where it is.
			if (ConnectionPoints.Contains("Feed"))
			{
				// In block mode the base helper does the positioning, and the return skips the
				// offsets below.
				if (DrawAsBlock)
				{
					PositionConnectionPointsDrawAsABlock();
					return;
				}

				Point2D offset = new Point2D();
				// The vertical offset is −0.195 times the rectangle height. For a 1 inch high
				// element that is −0.195 inch.
				MeasurementUnit increment = BoundingRectangle.Height;
				// Feed and Tailings always get opposite position types, and RightToLeft swaps
				// them. If DirectionLR is neither value, neither point is moved.
				if (DirectionLR == eDirectionLR.LeftToRight)
				{
					if (ConnectionPoints.Contains("Feed"))
					{
						// The width is multiplied by 0.0, so the horizontal offset is always zero,
						// and only the position type sets which side the point sits on.
						offset.X = -(BoundingRectangle.Right - BoundingRectangle.Left) * 0.0;
						offset.Y = increment * (-0.195);

						((ElementPoint)ConnectionPoints["Feed"]).PositionType = ElementPointPositionType.DiagramAbsolute_WRTBoundingRectangle;
						((ElementPoint)ConnectionPoints["Feed"]).Offset = offset;
					}

					// Tailings gets the same offsets as Feed but the other position type.
					if (ConnectionPoints.Contains("Tailings"))
					{
						offset.X = -(BoundingRectangle.Right - BoundingRectangle.Left) * 0.0;
						offset.Y = increment * (-0.195);

						((ElementPoint)ConnectionPoints["Tailings"]).PositionType = ElementPointPositionType.DiagramAbsolute_WRTBoundingRectangleRight;
						((ElementPoint)ConnectionPoints["Tailings"]).Offset = offset;
					}

				}
				else if (DirectionLR == eDirectionLR.RightToLeft)
				{
					// This branch mirrors LeftToRight, with Feed taking the position type that
					// Tailings has there.
					if (ConnectionPoints.Contains("Feed"))
					{
						offset.X = -(BoundingRectangle.Right - BoundingRectangle.Left) * 0.0;
						offset.Y = increment * (-0.195);

						((ElementPoint)ConnectionPoints["Feed"]).PositionType = ElementPointPositionType.DiagramAbsolute_WRTBoundingRectangleRight;
						((ElementPoint)ConnectionPoints["Feed"]).Offset = offset;
					}

					if (ConnectionPoints.Contains("Tailings"))
					{
						offset.X = -(BoundingRectangle.Right - BoundingRectangle.Left) * 0.0;
						offset.Y = increment * (-0.195);

						((ElementPoint)ConnectionPoints["Tailings"]).PositionType = ElementPointPositionType.DiagramAbsolute_WRTBoundingRectangle;
						((ElementPoint)ConnectionPoints["Tailings"]).Offset = offset;
					}

				}
			}
		}
	}
}
