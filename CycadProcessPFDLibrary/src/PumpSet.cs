using System;
using System.ComponentModel;
using System.Drawing.Design;
using IxdaLio.Serialization;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using DorvoTec;
using System.Drawing;
using IxdaLio.CycadDOM.Library;

namespace CycadProcessPFDLibrary
{
	/// <summary>
	/// Defines custom type for a pump.
	/// </summary>

	[CustomElementType("PumpSet","Syterix","PFD Library")]
	[TypeConverter(typeof(CycadElementTypeConverter))]
	internal class PumpSet : PumpBase, IProcessUnit, IControllerPointContainer, IDataPointContainer, IDesignPointContainer, IProcessUnitResults, IProcessUnitDynamic
	{
		#region --Constructor(s)
		/// <summary>
		/// Constructor.
		/// </summary>
		public PumpSet()
		{
            Size = new Size2D(new MeasurementUnit(1.0,MeasurementUnitType.Inches), new MeasurementUnit(1.0, MeasurementUnitType.Inches));
		}						
		#endregion

		#region --Overrides--
	
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="archive"></param>
		[ Description( "Constructor.")]
		protected PumpSet( StructuredDeserializationArchive archive ) : base( archive )
		{
		}

		/// <summary>
		/// Serializes the object info part for the element.
		/// </summary>
		/// <param name="archive">The element's StructuredSerializationArchive.</param>
		[ Description( "Serializes the object info part for the element.")]
		protected override void SerializeObjectInfo( StructuredSerializationArchive archive )
		{
			base.SerializeObjectInfo (archive);
			// The version is written after the base class data, and DeserializeObjectInfo reads
			// 2,0,0,7 at the same point. Change both together or older saved files will not read
			// back.
			archive.WriteVersion(2,0,0,7);
		}

		/// <summary>
		/// Deserializes the object info part for the element.
		/// </summary>
		/// <param name="archive">The element's StructuredDeserializationArchive.</param>
		[ Description( "Deserializes the object info part for the element.")]
		protected override void DeserializeObjectInfo( StructuredDeserializationArchive archive )
		{
			base.DeserializeObjectInfo (archive);
			// This must match the version and position written in SerializeObjectInfo.
			archive.ReadVersion(2,0,0,7);
		}

		/// <summary>
		/// Does a deep copy.
		/// </summary>
		/// <param name="shallowCopy">The shallow object.</param>
		/// <param name="resetNontransferableData">The reset flag.</param>
		protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		{
			base.CloneInternals (shallowCopy, resetNontransferableData);			
		}

		/// <summary>
		/// Draws the element
		/// </summary>
		/// <param name="engine">A DOM rendering object.</param>
		protected override void DrawShape(IRenderEngine engine)
		{
			//First draw the base class graphics.
			base.DrawShape (engine);

			//If the Image is null, draw with code...
			if (ElePicture.Image== null)
				DrawSymbol( engine );
		}

		/// <summary>
		/// Draws the current custom process element.
		/// </summary>
		/// <param name="engine">A rendering object.</param>
		void DrawSymbol(IRenderEngine engine)
		{
			//Calculate an upper left corner point.
            Point2D LL = new Point2D(BoundingRectangle.Left, BoundingRectangle.Top);
            MeasurementUnit Hgt;
            // The symbol height is split into thirds. For a 1 inch symbol, Hgt is 1/3 inch.
            Hgt = (BoundingRectangle.Bottom - BoundingRectangle.Top) / 3.0;
            MeasurementUnit W;
            W = BoundingRectangle.Right - BoundingRectangle.Left;

            Point2D p1 = new Point2D(), p2 = new Point2D(), p3 = new Point2D();
            p1.X = LL.X;
            p1.Y = LL.Y + Hgt / 2.0;
            p2.X = LL.X + W;
            p2.Y = LL.Y + Hgt / 2.0;
			Line PumpFrame1 = new Line(p1,p2);

            // The lower pump row starts 11/6 Hgt below the top, so its frame line sits at 7/3 Hgt.
            // For a 1 inch symbol, the frame spans from 1/6 inch to 7/9 inch.
            Point2D LL3d = new Point2D(LL.X , LL.Y + Hgt + Hgt * 5.0 / 6.0);
            p1.X = LL3d.X + W;
            p1.Y = LL3d.Y + Hgt / 2.0;
            p2.X = LL3d.X;
            p2.Y = LL3d.Y + Hgt / 2.0;
			Line PumpFrame2 = new Line(p1,p2);

            p1.X = LL.X;
            p1.Y = LL.Y + Hgt / 2.0;
            p2.X = LL.X;
            p2.Y = LL3d.Y + Hgt / 2.0;
            // The side lines run bottom to top, so their EndPoint is the top corner of the frame.
            // The arrow head is anchored on that corner.
            Line PumpFrame3 = new Line(p2,p1);

            p1.X = LL.X + W;
            p1.Y = LL.Y + Hgt / 2.0;
            p2.X = LL.X + W;
            p2.Y = LL3d.Y + Hgt / 2.0;
            Line PumpFrame4 = new Line(p2,p1);

			Polyspline PumpRectangle = new Polyspline();
			// The lines are added in ring order (top, right, bottom, left) so CloseFigure encloses
			// the frame and it can be filled.
			PumpRectangle.AddToTail(PumpFrame1);
			PumpRectangle.AddToTail(PumpFrame4);
			PumpRectangle.AddToTail(PumpFrame2);
			PumpRectangle.AddToTail(PumpFrame3);
			PumpRectangle.CloseFigure();
					
			using(Style style = new Style())
			{
				// The local style starts as a copy of the element's style, then weight and fill
				// are overridden for the frame only.
				Style.CopyValue(style);
                MeasurementUnit LineWeight = new MeasurementUnit(0.3, MeasurementUnitType.PixelsScreen);
				style.OutlineProperties.Weight = new LineWeight(LineWeight);
				style.FillProperties.Color = Color.White;
				engine.Graphics.SetStyle(style);
				// The frame is filled white before it is outlined, so the outline stays visible.
				Rendering.FillGeometryPrimitive(engine,PumpRectangle);
				Rendering.DrawGeometryPrimitive(engine,PumpRectangle);
			}

			//TOP FIGURE
            MeasurementUnit ArrowWidth = new MeasurementUnit(8.0/3.0, MeasurementUnitType.Pixels);
            // The fork is a quarter of the arrow width. With an 8/3 px arrow width, the fork is
            // 2/3 px on each side.
            MeasurementUnit ForkWidth = new MeasurementUnit(ArrowWidth.Value / 4.0, MeasurementUnitType.Pixels);
			Polyspline ArrowHead = new Polyspline();
            Point2D b, c = new Point2D();
	        Line PumpFrame5 = null, PumpFrame6 = null, PumpFrame7 = null;
			// The arrow sits on the top right corner for left to right flow and on the top left
			// corner otherwise.
			if (DirectionLR == eDirectionLR.LeftToRight)
			{
				//Draw arrow head...
				b = PumpFrame4.EndPoint;
				c.X = b.X - ForkWidth;
				c.Y = b.Y + ArrowWidth;
				PumpFrame5 = new Line(b,c);

				// The third corner is built from the moved b, and the figure is then closed back
				// to the frame corner read again from EndPoint.
				b.X = b.X + ForkWidth;
				b.Y = b.Y + ArrowWidth;
				PumpFrame6 = new Line(c,b);
		
				PumpFrame7 = new Line(b,PumpFrame4.EndPoint);
			}
			else
			{
				//Draw arrow head...
				b =PumpFrame3.EndPoint;
				c.X = b.X - ForkWidth;
				c.Y = b.Y + ArrowWidth;
				PumpFrame5 = new Line(b,c);

				b.X = b.X + ForkWidth;
				b.Y = b.Y + ArrowWidth;
				PumpFrame6 = new Line(c,b);
		
				PumpFrame7 = new Line(b,PumpFrame3.EndPoint);
			}
			ArrowHead.AddToTail(PumpFrame5);
			ArrowHead.AddToTail(PumpFrame6);
			ArrowHead.AddToTail(PumpFrame7);
			ArrowHead.CloseFigure();

			using(Style style = new Style())
			{
				Style.CopyValue(style);
				engine.Graphics.SetStyle(style);
			
				//Motor Frame
				p1.X = LL.X + W / 2.0;
				// Each motor triangle has its apex Hgt/6 below the row top and its base at 7/6
				// Hgt. It is centred on the width and is Hgt wide.
				p1.Y = LL.Y + (Hgt / 2.0) / 3.0;
				p2.X = LL.X + W / 2.0 - (Hgt / 2.0);
				p2.Y = LL.Y + Hgt + Hgt / 6.0;
				p3.X = LL.X + W / 2.0 + (Hgt / 2.0);
				p3.Y = LL.Y +  Hgt + Hgt / 6.0;
								
				Line Motor1 = new Line(p1, p2);
				Line Motor2 = new Line(p2, p3);
				Line Motor3 = new Line(p3, p1);

				Polyspline MotorFrame = new Polyspline();

				MotorFrame.AddToTail(Motor1);
				MotorFrame.AddToTail(Motor2);
				MotorFrame.AddToTail(Motor3);
				MotorFrame.CloseFigure();

				Rendering.DrawGeometryPrimitive(engine,MotorFrame);

				// A full 360 degree arc gives a circle of diameter Hgt centred horizontally in the
				// row.
				Arc shaft = new Arc(new Rectangle2D(LL.X + W / 2.0 - (Hgt / 2.0), LL.Y, Hgt, Hgt), 0, 360);
				Polyspline Path1 = new Polyspline();
				Path1.AddToTail(shaft);
				
				Rendering.FillGeometryPrimitive(engine, Path1);
				Rendering.DrawGeometryPrimitive(engine, Path1);
							
				//3D Section
				p1.X = LL3d.X + W / 2.0;
				p1.Y = LL3d.Y + (Hgt / 2.0) / 3.0;
				p2.X = LL3d.X + W / 2.0 - (Hgt / 2.0);
				p2.Y = LL3d.Y + Hgt + Hgt / 6.0;
				p3.X = LL3d.X + W / 2.0 + (Hgt / 2.0);
				p3.Y = LL3d.Y + Hgt + Hgt / 6.0;
								
				Motor1 = new Line(p1, p2);
				Motor2 = new Line(p2, p3);
				Motor3 = new Line(p3, p1);
				MotorFrame = new Polyspline();
				MotorFrame.AddToTail(Motor1);
				MotorFrame.AddToTail(Motor2);
				MotorFrame.AddToTail(Motor3);
				MotorFrame.CloseFigure();
				Rendering.DrawGeometryPrimitive(engine, MotorFrame);

				shaft = new Arc(new Rectangle2D(LL3d.X + W / 2.0 - (Hgt / 2.0), LL3d.Y, Hgt, Hgt), 0, 360);
				Polyspline Path2 = new Polyspline();
				Path2.AddToTail(shaft);
				
				Rendering.FillGeometryPrimitive(engine, Path2);
				Rendering.DrawGeometryPrimitive(engine, Path2);
			}

			//Set up the arrow style and draw the arrow head...
			using (Style style = new Style())
			{
				style.FillProperties.Color = Color.Black;
				// The arrow keeps the element's outline settings but uses flat caps, thin weight
				// and a black fill.
				style.OutlineProperties = Style.OutlineProperties;
				style.OutlineProperties.EndCap = LineCap.Flat;
				style.OutlineProperties.Weight = new LineWeight(LineWeightType.Thin_2);
				engine.Graphics.SetStyle(style);

                MeasurementUnit OneInch = new MeasurementUnit(0.75, MeasurementUnitType.Inches);
				// The arrow is drawn only when the symbol is at least 0.75 inch tall, whatever the
				// variable name says.
				if(BoundingRectangle.Height >= OneInch)
				{
					Rendering.FillGeometryPrimitive(engine,ArrowHead);
					Rendering.DrawGeometryPrimitive(engine,ArrowHead);
				}
			}
			// The tag text is drawn last so it sits over the symbol.
			DrawTagText(engine);
		}
				
		/// <summary>
		/// When the symbol size changes we need to reset the connection points
		/// or else they wont be in the right place.
		/// </summary>
		/// <param name="e">EventArgs Object.</param>
        protected override void OnSizePositionChanged(EventArgs e)
		{
			base.OnSizePositionChanged (e);	
			// A size in screen pixels is switched to inches before the connection points are
			// recalculated from it.
			if(Size.GetUnitType() == MeasurementUnitType.ScreenPixels)
				Size.SetUnitType(MeasurementUnitType.Inches);

			PositionConnectionPoints();						
		}

		/// <summary>
		/// When the element has been added to the diagram we need to set its size to something valid and more
		/// than 0 pixels.  We can only do this after the element is added to the diagram.  We can't do this in
		/// the constructor.
		/// </summary>
		override protected void OnAddToDiagram(Document document)
		{
			//Call the base class
			base.OnAddToDiagram (document);

			//Set the connectionpoint positions for the symbol.
			PositionConnectionPoints();

			// The 1 by 1 inch default replaces only a size still in pixels (not sized yet). A size loaded
			// in other units is kept.
			if(Size.GetUnitType() == MeasurementUnitType.Pixel)
				Size = new Size2D(new MeasurementUnit(1.0,MeasurementUnitType.Inches), new MeasurementUnit(1.0, MeasurementUnitType.Inches));	
		}

		#endregion

		#region  ---Properties---

		/// <summary>
		/// The equipment number ( tag ) for this element.
		/// </summary>
		[CycadElement()]
		[Category("Process Unit")]
		[Description("The equipment number or tag.")]
		public new EquipmentTagAndPosition EquipmentTagAndPosition
		{
			get{return base.EquipmentTagAndPosition;}
			set
			{
				// Events fire and the element redraws only when the value actually changes. The
				// changing event comes before the assignment and the changed event after it.
				if(base.EquipmentTagAndPosition!=value)
				{
					RaisePropertyChangingEvent("EquipmentTagAndPosition", false);
					base.EquipmentTagAndPosition = value;
					this.Invalidate();
					RaisePropertyChangedEvent("EquipmentTagAndPosition", false);
				}
			}
		}
		#endregion

		#region  ---Protected Methods---

		/// <summary>
		/// Positions the connectionpoints for the diagram based on the size of the object.
		/// </summary>
		protected override void PositionConnectionPoints()
		{
			// Without an Inlet point nothing is positioned, not even the Outlet.
			if(ConnectionPoints.Contains("Inlet"))
			{
				// Block drawing uses its own layout and skips the rest of this method.
				if(DrawAsBlock)
				{
					PositionConnectionPointsDrawAsABlock();
					return;
				}

                MeasurementUnit Hgt;
                // Offsets are relative to the chosen side, so the points sit one sixth of the
                // height down from the top. For a 1 inch symbol that is 1/6 inch.
                Hgt = (BoundingRectangle.Bottom - BoundingRectangle.Top) / 6.0;
                MeasurementUnit W;
                W= BoundingRectangle.Top - BoundingRectangle.Bottom;
                Point2D InletPt = new Point2D();
                InletPt.X = BoundingRectangle.Left - BoundingRectangle.Left;
                InletPt.Y = Hgt + (BoundingRectangle.Top - BoundingRectangle.Top);

				// The Inlet and Outlet swap sides with the flow direction, so the arrow and the
				// connections stay consistent.
				if(DirectionLR == eDirectionLR.LeftToRight)
				{
					if(ConnectionPoints.Contains("Inlet"))
					{
						ConnectionPoints["Inlet"].PositionType = ElementPointPositionType.Left;
						ConnectionPoints["Inlet"].Offset = InletPt;
					}

					InletPt.X = BoundingRectangle.Right - BoundingRectangle.Right;
					InletPt.Y = Hgt + (BoundingRectangle.Top - BoundingRectangle.Top);
					if(ConnectionPoints.Contains("Outlet"))
					{
						ConnectionPoints["Outlet"].PositionType = ElementPointPositionType.Right;
						ConnectionPoints["Outlet"].Offset = InletPt;
					}
				}
				else if(DirectionLR == eDirectionLR.RightToLeft)
				{
					if(ConnectionPoints.Contains("Inlet"))
					{
						ConnectionPoints["Inlet"].PositionType = ElementPointPositionType.Right;
						ConnectionPoints["Inlet"].Offset = InletPt;
					}

					InletPt.X = BoundingRectangle.Right - BoundingRectangle.Right;
					InletPt.Y = Hgt + (BoundingRectangle.Top - BoundingRectangle.Top);
					if(ConnectionPoints.Contains("Outlet"))
					{
						ConnectionPoints["Outlet"].PositionType =ElementPointPositionType.Left;
						ConnectionPoints["Outlet"].Offset = InletPt;
					}
				}
			}
		}
		#endregion
	}
}
