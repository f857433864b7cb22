using System;
using System.ComponentModel;



using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.Serialization;
using DorvoTec;

namespace CycadProcessPFDLibrary
{
	/// <summary>
	/// Summary description for PumpCentrifugal.
	/// </summary>
	[CustomElementType("PumpCentrifugal", "Pat Morgan", "PFD Library")]
	[System.ComponentModel.TypeConverter(typeof(CycadElementTypeConverter))]
	public class PumpCentrifugal : PumpBase, IProcessUnit, IControllerPointContainer, IDataPointContainer, IDesignPointContainer, IProcessUnitResults, IProcessUnitDynamic
	{
		public PumpCentrifugal()
		{
			// Starts the pump at half an inch wide by three quarters of an inch high. The circle
			// head takes its diameter from the width, so the height leaves room for the base
			// triangle below it.
			this.Size = new Size2D(new MeasurementUnit(0.5, MeasurementUnitType.Inches), new MeasurementUnit(0.75, MeasurementUnitType.Inches));
		}

		#region Constructors

		[Description("Constructor.")]
		protected PumpCentrifugal(StructuredDeserializationArchive archive) : base(archive) 
		{}

		#endregion //Constructors

		[Description("Serializes the object info part for the element.")]
		protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
		{
			base.SerializeObjectInfo(archive);
			// The version written here has to match the one read back in DeserializeObjectInfo,
			// and it goes after the base data.
			archive.WriteVersion(2, 0, 0, 7);
		}
		[Description("Deserializes the object info part for the element.")]
		protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
		{
			// The base reads first so the version marker is read from the same position it was
			// written to.
			base.DeserializeObjectInfo(archive);
			archive.ReadVersion(2, 0, 0, 7);
		}

		#region Cloning

		//Must always override this function. If an object is added then remove the added objects
		//before calling the base function. If an object is taken away then add the taken away
		//objects and then call the base function. The only time that this need not be done is when
		//all that happened was that the value of a piece of data was changed (i.e. changing the
		//value of Width or Height)

		protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		{
			base.CloneInternals(shallowCopy, resetNontransferableData);
		}

		#endregion //Cloning

		protected override void DrawShape(IxdaLio.CycadDOM.IRenderEngine engine)
		{
			//Render graphics specifially for this element.
			base.DrawShape(engine);


			// When a picture is set it is shown instead of the drawn triangle and circle.
			if (this.ElePicture.Image == null)
			{
				DrawSymbol(engine);
			}
		}
		/// <summary>
		/// This is the default within the base function. Here you can override it for other appearances.
		/// </summary>
		protected void DrawSymbol(IxdaLio.CycadDOM.IRenderEngine engine)
		{
			Point2D o = new Point2D(this.BoundingRectangle.Left, this.BoundingRectangle.Top);

			MeasurementUnit h = this.BoundingRectangle.Bottom - this.BoundingRectangle.Top;

			MeasurementUnit w = this.BoundingRectangle.Right - this.BoundingRectangle.Left;

			#region Outter Triangle

			Point2D p1 = new Point2D();

			Point2D p2 = new Point2D();

			Point2D p3 = new Point2D();



			// The triangle apex is centred at 10% of the height and the base runs along the bottom
			// edge. On a 0.5 by 0.75 inch box the apex is at (0.25, 0.075).
			p1.X = o.X + w / 2;

			p1.Y = o.Y + h * 0.10;

			p2.X = o.X;

			p2.Y = o.Y + h;

			p3.X = o.X + w;

			p3.Y = o.Y + h;

			Line l = new Line(p1, p2);

			Line l1 = new Line(p2, p3);

			Line l2 = new Line(p3, p1);

			Polyspline poly = new Polyspline();

			poly.AddToTail(l);

			poly.AddToTail(l1);

			poly.AddToTail(l2);
					
			poly.CloseFigure();

			Rendering.DrawGeometryPrimitive(engine, poly);
			#endregion

			#region Circle Head

			// The head is a circle w across at the top left corner. It is filled after the
			// triangle so that it covers the triangle's apex, and then outlined.
			Arc c = new Arc(new Rectangle2D(o.X, o.Y, w, w), 0f, 360f);

			Polyspline polyW = new Polyspline();

			polyW.AddToTail(c);

			Rendering.FillGeometryPrimitive(engine, polyW);

			Rendering.DrawGeometryPrimitive(engine, polyW);
			#endregion

			// The tag text is drawn last so it sits above the symbol.
			this.DrawTagText(engine);
		}
		protected override void OnAddToDiagram(Document document)
		{
			base.OnAddToDiagram (document);
			if(this.Size.GetUnitType() == MeasurementUnitType.Pixel)
			{
				// A size still in pixels (not sized yet) falls back to the 0.5 by 0.75 inch default
				// before the points are placed.
				this.Size = new Size2D(new MeasurementUnit(0.5, MeasurementUnitType.Inches), new MeasurementUnit(0.75, MeasurementUnitType.Inches));
			}

			PositionConnectionPoints();
			//Currently connecitons are being auto positioned by PositionConnectionPoints function.
		}
		protected override void OnSizePositionChanged(System.EventArgs e)
		{			
			base.OnSizePositionChanged (e);

			if(this.Size.GetUnitType() == MeasurementUnitType.ScalableToCurrentWidthEnd)
			{
				this.Size.SetUnitType(MeasurementUnitType.Inches);
			}
			
			PositionConnectionPoints();
		}
		/// <summary>
		/// NOTE - This is needed because a snap object will reset the connection point positions as see
		/// fit when the snap destination changes.
		/// </summary>
		protected override void PositionConnectionPoints()
		{
			//Good chance that all the connection points will be deleted while editing in the CategoryEditor.
			if (this.ConnectionPoints.Contains("Inlet"))
			{
				#region Draw as a Block Icon

				//There is a chance that we have the ElementPollyspline moved around in order to create a border
				// around the tag text along with the block. The base is skipped because the status text moves
				// with element, but the connections points are postioned only within the
				// bounding rectangle of the block.
				if(this.DrawAsBlock)
				{
					// The block layout handles its own points, and the return keeps the regular
					// placement from overwriting them.
					PositionConnectionPointsDrawAsABlock();

					return;
				}
				#endregion

				#region Draw as Regular Icon

				MeasurementUnit w = this.BoundingRectangle.Right - this.BoundingRectangle.Left;
				MeasurementUnit h = this.BoundingRectangle.Bottom - this.BoundingRectangle.Top;
				Point2D p = new Point2D();

				// Potential fix - There is the possibility that the ElementPollyspline was moved as it was
				// desired to make a border around the text which may or may not use the block.
				p.X = this.BoundingRectangle.Left - this.BoundingRectangle.Left;
				// Offsets the inlet vertically by half the width minus half the height. With the
				// default 0.5 by 0.75 inch size that is −0.125 inch. This applies only before p is
				// reset for the outlet.
				p.Y = - h/2 + w/2;

				// The inlet goes on the right side for left to right flow and on the left side
				// otherwise, always with the same offset.
				if(this.DirectionLR == eDirectionLR.LeftToRight)
				{
										if (this.ConnectionPoints.Contains("Inlet"))
										{
											this.ConnectionPoints["Inlet"].PositionType = ElementPointPositionType.Right;

											this.ConnectionPoints["Inlet"].Offset = p;
										}
										// Resets p to zero so the outlet sits exactly at the
										// absolute anchor.
										p.X = this.BoundingRectangle.Left - this.BoundingRectangle.Left;
										p.Y = this.BoundingRectangle.Left - this.BoundingRectangle.Left;
										if (this.ConnectionPoints.Contains("Outlet"))
										{
											this.ConnectionPoints["Outlet"].PositionType =
					
												ElementPointPositionType.Absolute;

											this.ConnectionPoints["Outlet"].Offset = p;
										}
				}
				else
				{
										if (this.ConnectionPoints.Contains("Inlet"))
										{
											this.ConnectionPoints["Inlet"].PositionType = ElementPointPositionType.Left;

											this.ConnectionPoints["Inlet"].Offset = p;
										}
										p.X = this.BoundingRectangle.Left - this.BoundingRectangle.Left;
										p.Y = this.BoundingRectangle.Left - this.BoundingRectangle.Left;
										if (this.ConnectionPoints.Contains("Outlet"))
										{
											this.ConnectionPoints["Outlet"].PositionType =
					
												ElementPointPositionType.Absolute;

											this.ConnectionPoints["Outlet"].Offset = p;
										}
				}
				#endregion
			}
		}
	}
}
