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
	/// Summary description for PumpBox.
	/// </summary>
	[CustomElementType("PumpBox", "Pat", "PFD Library")]
	[System.ComponentModel.TypeConverter(typeof(CycadElementTypeConverter))]
	internal class PumpBox : TankBase, IProcessUnit, IControllerPointContainer, IDataPointContainer, IDesignPointContainer, IProcessUnitResults, IProcessUnitDynamic
	{
		/// <summary>
		/// Starts the box as a one inch square, so the outline fractions below act on a known size
		/// until the user resizes it.
		/// </summary>
		public PumpBox()
		{
			this.Size = new Size2D(new MeasurementUnit(1.0, MeasurementUnitType.Inches), new MeasurementUnit(1.0, MeasurementUnitType.Inches));
		}

		#region Constructors

		[Description("Constructor.")]
		protected PumpBox(StructuredDeserializationArchive archive) : base(archive) 
		{}

		#endregion //Constructors

		/// <summary>
		/// The version written here has to match the one read back in DeserializeObjectInfo, and it
		/// goes after the base data, so both methods must change together.
		/// </summary>
		[Description("Serializes the object info part for the element.")]
		protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
		{
			base.SerializeObjectInfo(archive);
			archive.WriteVersion(2, 0, 0, 7);
		}
		[Description("Deserializes the object info part for the element.")]
		protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
		{
			// The base reads first because the base serializer writes first; if the order is
			// reversed, the version marker is read from the wrong place in the archive.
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
			// Nothing is added or taken away at this level, so the base clone is all that is
			// needed.
			base.CloneInternals(shallowCopy, resetNontransferableData);
		}

		#endregion //Cloning

		protected override void DrawShape(IxdaLio.CycadDOM.IRenderEngine engine)
		{
			//Render graphics specifially for this element.
			base.DrawShape(engine);


			// A picture, once set, replaces the drawn outline, so the symbol is drawn only when no
			// image is assigned.
			if (this.ElePicture.Image == null)
			{
				DrawSymbol(engine);
			}
		}
		/// <summary>
		/// Draws the default symbol of the element.
		/// </summary>
		private void DrawSymbol(IxdaLio.CycadDOM.IRenderEngine engine)
		{

			// All the outline points are fractions of the bounding box width and height, so the
			// symbol scales with the element. For example, on a one inch box the step is at 0.825
			// inch across and 0.4 inch down.
			Point2D origin = new Point2D(this.BoundingRectangle.Left, this.BoundingRectangle.Top);
			MeasurementUnit w = this.BoundingRectangle.Width;
			MeasurementUnit h = this.BoundingRectangle.Height;

			#region Smaller Arrow

			{
				Point2D p1 = new Point2D();

				Point2D p2 = new Point2D();

				Point2D p3 = new Point2D();

				Point2D p4 = new Point2D();

				Point2D p5 = new Point2D();

				Point2D p6 = new Point2D();

				Point2D p7 = new Point2D();

				Point2D p8 = new Point2D();

				Point2D t1 = new Point2D();

				Point2D t2 = new Point2D();

				#region Points for first arrow

				// Right to left draws from the left edge inward. Left to right draws the same
				// shape mirrored from the right edge by subtracting the same fractions. If neither
				// direction matches, nothing is drawn.
				if (this.DirectionLR == eDirectionLR.RightToLeft)
				{
					p1 = new Point2D(origin.X, origin.Y);

					p2 = new Point2D(origin.X + w * 0.05, origin.Y);

					p3 = new Point2D(origin.X + w * 0.05, origin.Y + h);

					p4 = new Point2D(origin.X + w * 0.4, origin.Y + h);

					p5 = new Point2D(origin.X + w * 0.825, origin.Y + h * 0.40);
				
					p6 = new Point2D(origin.X + w * 0.825, origin.Y + h * 0.115);

					p7 = new Point2D(origin.X + w * 0.95, origin.Y + h * 0.115);

					p8 = new Point2D(origin.X + w * 0.95, origin.Y);

					t1 = new Point2D(origin.X + w, origin.Y);

					t2 = new Point2D(origin.X + w * 0.825, origin.Y);

					Line l1 = new Line(p1, p2);

					Line l2 = new Line(p2, p3);

					Line l3 = new Line(p3, p4);

					Line l4 = new Line(p4, p5);

					Line l5 = new Line(p5, p6);

					Line l6 = new Line(p6, p7);

					Line l7 = new Line(p7, p8);

					Line l8 = new Line(p8, t1);

					Line l9 = new Line(p6, t2);


					// The outline runs from p1 through p8 and ends at t1 at the far top corner. It
					// is left open, so the top edge is never closed.
					Polyspline poly1 = new Polyspline();

					poly1.AddToTail(l1);
											
					poly1.AddToTail(l2);
						
					poly1.AddToTail(l3);
											
					poly1.AddToTail(l4);

					poly1.AddToTail(l5);

					poly1.AddToTail(l6);
											
					poly1.AddToTail(l7);
						
					poly1.AddToTail(l8);


					Rendering.DrawGeometryPrimitive(engine, poly1);


					// The short line from p6 up to t2 is drawn on its own because it branches off
					// the outline rather than continuing it.
					Rendering.DrawGeometryPrimitive(engine, l9);
				}
				#endregion

				#region Points for second arrow

				if(this.DirectionLR == eDirectionLR.LeftToRight)
				{
					// Mirrors the first arrow about the box by working from the top right corner.
					// Each X is o.X minus the fraction that the other branch adds.
					Point2D o = new Point2D(this.BoundingRectangle.Right, this.BoundingRectangle.Top);
					
										p1.X = o.X;

										p1.Y = o.Y;

										p2.X = o.X - w * 0.05;

										p2.Y = o.Y;

										p3.X = o.X - w * 0.05;

										p3.Y = o.Y + h;

										p4.X = o.X - w * 0.4;

										p4.Y = o.Y + h;

										p5.X = o.X - w * 0.825;

										p5.Y = o.Y + h * 0.40;
				
										p6.X = o.X - w * 0.825;

										p6.Y = o.Y + h * 0.115;

										p7.X = o.X - w * 0.95;

										p7.Y = o.Y + h * 0.115;

										p8.X = o.X - w * 0.95;

										p8.Y = o.Y;

										t1.X = o.X - w;

										t1.Y = o.Y;

										t2.X = o.X - w * 0.825;

										t2.Y = o.Y;

										Line l10 = new Line(p1, p2);
								
										Line l11 = new Line(p2, p3);
						
										Line l12 = new Line(p3, p4);
											
										Line l13 = new Line(p4, p5);

										Line l14 = new Line(p5, p6);

										Line l15 = new Line(p6, p7);
											
										Line l16 = new Line(p7, p8);
						
										Line l17 = new Line(p8, t1);
						
										Line l18 = new Line(p6, t2);


										Polyspline poly2 = new Polyspline();

										poly2.AddToTail(l10);
											
										poly2.AddToTail(l11);
						
										poly2.AddToTail(l12);
											
										poly2.AddToTail(l13);

										poly2.AddToTail(l14);

										poly2.AddToTail(l15);
											
										poly2.AddToTail(l16);
						
										poly2.AddToTail(l17);


										Rendering.DrawGeometryPrimitive(engine, poly2);


										Rendering.DrawGeometryPrimitive(engine, l18);
				}
				#endregion
			}
			#endregion
		}
		protected override void OnSizePositionChanged(System.EventArgs e)
		{			
			base.OnSizePositionChanged (e);

			// A size still in the scalable unit is fixed to inches on every resize, so later
			// fractions use absolute dimensions.
			if(this.Size.GetUnitType() == MeasurementUnitType.ScalableToCurrentWidthEnd)
			{
				this.Size.SetUnitType(MeasurementUnitType.Inches);
			}
			//If the connection points have not been specified by the user or with templates then they
			// should be auto positioned.
			PositionConnectionPoints();
		}

		protected override void OnAddToDiagram(Document document)
		{
			base.OnAddToDiagram (document);

			#region Remove Connection Points

			// The box does not use the tank's gas, vent or second outlet points, so they are
			// removed when the box joins a diagram. Each check looks for the point by name but
			// removes it through its field.
			if(this.ConnectionPoints.Contains("Gas In"))
			{
				ConnectionPoints.Remove(gasIn);
			}

			if(this.ConnectionPoints.Contains("Vent"))
			{
				ConnectionPoints.Remove(gasOut);
			}

			if(this.ConnectionPoints.Contains("Outlet2"))
			{
				ConnectionPoints.Remove(flashOut);
			}

			// Recolours the remaining points after the removals.
			this.ColorConnectionPoints();
			#endregion

			// A size still in pixels (not sized yet) falls back to the one inch default. Connection
			// points are placed only after that, so they use the final size.
			if(this.Size.GetUnitType() == MeasurementUnitType.Pixel)
			{
				this.Size = new Size2D(new MeasurementUnit(1.0, MeasurementUnitType.Inches), new MeasurementUnit(1.0, MeasurementUnitType.Inches));
			}

			PositionConnectionPoints();
		}

		#region Properties & IProcessUnitBase Test

		[Category("Process Unit")]
		[Description("The equipment number or tag.")]
		[CycadElementAttribute()]
		public new EquipmentTagAndPosition EquipmentTagAndPosition
		{
			get
			{
				return base.EquipmentTagAndPosition;
			}
			set
			{
				// The change events and the redraw fire only on a real change, so setting the same
				// value again is silent.
				if (base.EquipmentTagAndPosition != value)
				{
					RaisePropertyChangingEvent("EquipmentTagAndPosition", false); 	//Raise The property about to change event
					base.EquipmentTagAndPosition = value;
					this.Invalidate();
					RaisePropertyChangedEvent("EquipmentTagAndPosition", false); 	//Raise The property changed event
				}
			}
		}
		#endregion //IProcessUnitBase Test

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
					// The block layout places its own points, and the return stops the regular
					// placement from overwriting them.
					PositionConnectionPointsDrawAsABlock();

					return;
				}
				#endregion

				#region Draw as Regular Icon

				Point2D p = new Point2D();

				if(this.DirectionLR == eDirectionLR.RightToLeft)
				{
										if (this.ConnectionPoints.Contains("Inlet"))
										{
											// Multiplying by 0.0 and subtracting Top from Top both
											// give zero, so the inlet sits at the absolute anchor
											// with no offset in either direction.
											p.X = -(this.BoundingRectangle.Right - this.BoundingRectangle.Left) * 0.0;
				
											p.Y = (this.BoundingRectangle.Top - this.BoundingRectangle.Top);

											this.ConnectionPoints["Inlet"].PositionType = ElementPointPositionType.Absolute;

											this.ConnectionPoints["Inlet"].Offset = p;
										}
										if (this.ConnectionPoints.Contains("Outlet"))
										{
											// The outlet sits 5% of the width in from the right
											// side and 30% of the height down. On a one inch box
											// that is 0.05 inch and 0.3 inch.
											p.X = (this.BoundingRectangle.Right - this.BoundingRectangle.Left) * 0.05;
				
											p.Y = (this.BoundingRectangle.Bottom - this.BoundingRectangle.Top) * 0.30;

											this.ConnectionPoints["Outlet"].PositionType =
					
												ElementPointPositionType.Right;

											this.ConnectionPoints["Outlet"].Offset = p;
										}
										if (this.ConnectionPoints.Contains("Inlet2"))
										{
											// The second inlet is moved a quarter of the width in
											// the negative X direction from the anchor and stays
											// level with the top.
											p.X = -(this.BoundingRectangle.Right - this.BoundingRectangle.Left) * 0.25;
				
											p.Y = (this.BoundingRectangle.Top - this.BoundingRectangle.Top);

											this.ConnectionPoints["Inlet2"].PositionType = ElementPointPositionType.Absolute;

											this.ConnectionPoints["Inlet2"].Offset = p;
										}
				}
				else
				{
										if (this.ConnectionPoints.Contains("Inlet"))
										{
											p.X = -(this.BoundingRectangle.Right - this.BoundingRectangle.Left) * 0.0;
				
											p.Y = (this.BoundingRectangle.Top - this.BoundingRectangle.Top);

											this.ConnectionPoints["Inlet"].PositionType = ElementPointPositionType.Absolute;

											this.ConnectionPoints["Inlet"].Offset = p;
										}
										if (this.ConnectionPoints.Contains("Outlet"))
										{
											// In the left to right branch, the outlet is measured
											// from the left side with a negative X offset, which
											// mirrors the right to left placement.
											p.X = -(this.BoundingRectangle.Right - this.BoundingRectangle.Left) * 0.05;
				
											p.Y = (this.BoundingRectangle.Bottom - this.BoundingRectangle.Top) * 0.30;

											this.ConnectionPoints["Outlet"].PositionType =
					
												ElementPointPositionType.Left;

											this.ConnectionPoints["Outlet"].Offset = p;
										}
										if (this.ConnectionPoints.Contains("Inlet2"))
										{
											// In this direction the second inlet is at 30% of the
											// width instead of −25%, so the two directions are not
											// exact mirrors.
											p.X = (this.BoundingRectangle.Right - this.BoundingRectangle.Left) * 0.30;
				
											p.Y = (this.BoundingRectangle.Top - this.BoundingRectangle.Top);

											this.ConnectionPoints["Inlet2"].PositionType = ElementPointPositionType.Absolute;

											this.ConnectionPoints["Inlet2"].Offset = p;
										}
				}
				#endregion
			}
		}
	}
}
