using System;
using System.ComponentModel;
using System.Drawing;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.Serialization;
using DorvoTec;

namespace CycadProcessPFDLibrary
{
	/// <summary>
	/// Application.Diagram.Register an Element Type to the Toolbox
	/// </summary>
	[CustomElementType("MillBall", "Rowan", "PFD Library")]
	[TypeConverter(typeof(CycadElementTypeConverter))]
	internal class MillBall : MillBase
	{
		/// <summary>
		/// Default constructor
		/// </summary>
		public MillBall() : base()
		{
			// The symbol is scaled from the bounding rectangle, which starts 1 by 1 inch.
			Size = new Size2D( new MeasurementUnit(1.0, MeasurementUnitType.Length), new MeasurementUnit(1.0, MeasurementUnitType.Length));
		}


		/// <summary>
		/// Used when the element is read back from an archive; MillBase and DeserializeObjectInfo
		/// restore all state, so nothing is added here.
		/// </summary>
		[Description("Constructor.")]
		protected MillBall(StructuredDeserializationArchive archive) : base(archive)
		{
			
		}

		/// <summary>
		/// Serializes the object info part for the element.
		/// </summary>
		[Description("Serializes the object info part for the element.")]
		protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
		{
			base.SerializeObjectInfo(archive);

			// Written after the MillBase data, so DeserializeObjectInfo must read it at the same
			// point in the stream.
			archive.WriteVersion(2, 0, 0, 8);
		}


		/// <summary>
		/// Deserializes the object info part for the element.
		/// </summary>
		[Description("Deserializes the object info part for the element.")]
		protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
		{
			base.DeserializeObjectInfo(archive);

			// Mirrors SerializeObjectInfo: the version is read only after MillBase has consumed
			// its own fields.
			archive.ReadVersion(2, 0, 0, 8);
		}

		/// <summary>
		/// There are no fields of its own to copy; the breakage list, overall function and model
		/// are copied by MillBase.
		/// </summary>
		protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		{
			base.CloneInternals(shallowCopy, resetNontransferableData);
		}

		protected override void DrawShape(IRenderEngine engine)
		{
			//Calls the base shape so it can draw it if necessary
			base.DrawShape(engine);

			//If the Base shape does not draw, we will since we do not have an image to load yet
			if(ElePicture.Image ==  null)
			{
				// The vector symbol is a fallback drawn after the block that MillBase always
				// draws.
				DrawSymbol(engine);
			}
			
		}

		/// <summary>
		/// Builds the mill from fractions of BoundingRectangle: two small blocks at mid-height on
		/// the left and right edges, a closed body outline between them whose top and bottom edges
		/// stop 2*width short of the sides, and a vertical bar near the right edge. Each shape is
		/// filled and then outlined, and later shapes paint over earlier ones.
		/// </summary>
		private void DrawSymbol(IRenderEngine engine)
		{
			Point2D topleft = new Point2D();
			Point2D topright = new Point2D();
			Point2D bottomleft = new Point2D();
			Point2D bottomright = new Point2D();
			Point2D med0 = new Point2D();
			Point2D med1 = new Point2D();
			MeasurementUnit height;
			MeasurementUnit heightmed;
			MeasurementUnit width;

			topleft.Y = BoundingRectangle.Top;
			topleft.X = BoundingRectangle.Left;
			topright.Y = BoundingRectangle.Top;
			topright.X = BoundingRectangle.Right;
			bottomleft.Y = BoundingRectangle.Bottom;
			bottomleft.X = BoundingRectangle.Left;
			bottomright.Y = BoundingRectangle.Bottom;
			bottomright.X = BoundingRectangle.Right;
			med0.Y = BoundingRectangle.Center.Y;
			med0.X = BoundingRectangle.Right;
			med1.Y = BoundingRectangle.Center.Y;
			med1.X = BoundingRectangle.Left;
			// Both height and width come from the horizontal span, while heightmed comes from the
			// vertical span. For the default 1 by 1 inch box, height = 0.2, heightmed = 0.2 and
			// width = 0.05.
			height = (BoundingRectangle.Right - BoundingRectangle.Left ) * 0.2;
			heightmed = (BoundingRectangle.Bottom - BoundingRectangle.Top) *0.2;
			width =( BoundingRectangle.Right - BoundingRectangle.Left) * 0.05;


            // The left block starts at the left edge and is centred on mid-height; in the default
            // box it is 0.05 wide and 0.2 tall.
            Rectangle2D CD01 = new Rectangle2D(med1.X,med1.Y - height/2, width, height);
			Rendering.FillRectangle(engine, CD01);
			Rendering.DrawRectangle(engine, CD01);

			// The right block mirrors the left one, so its left side sits at Right - width.
			Rectangle2D CD02 = new Rectangle2D(med0.X-width, med0.Y-height/2, width, height);
			Rendering.FillRectangle(engine,CD02);
			Rendering.DrawRectangle(engine, CD02);

			Point2D start = new Point2D();
			Point2D end = new Point2D();

			// L01 runs from the upper end of the right block's inner side to the top edge, 2*width
			// in from the right.
			start.Y = med0.Y - height/2;
			start.X = med0.X - width;
			end.Y = topright.Y;
			end.X = topright.X - 2 * width;
			Line L01 = new Line(start, end);

			start.Y = topright.Y;
			start.X = topright.X - 2 * width;
			end.Y = topleft.Y;
			end.X = topleft.X + 2 * width;
			Line L02 = new Line(start, end);


			start.Y = topleft.Y;
			start.X = topleft.X + 2 * width;
			end.Y = med1.Y - height/2;
			end.X = med1.X + width;
			Line L03 = new Line(start, end);

			// The outline resumes below the left block: L03 ends at the block's upper end and L04
			// starts at its lower end.
			start.Y = med1.Y + height/2;
			start.X = med1.X + width;
			end.Y = bottomleft.Y;
			end.X = bottomleft.X + 2 * width;
			Line L04 = new Line(start, end);

			start.Y = bottomleft.Y;
			start.X = bottomleft.X + 2 * width;
			end.Y = bottomleft.Y;
			end.X = bottomright.X - 2 * width;
			Line L05 = new Line(start, end);

			start.Y = bottomleft.Y;
			start.X = bottomright.X - 2 * width;
			end.Y = med0.Y + height/2;
			end.X = bottomright.X - width;
			Line L06 = new Line(start, end);


			// L07 runs along the inner side of the right block at X = Right - width, from its
			// lower end to its upper end.
			start.Y = med0.Y + height/2;
			start.X = bottomright.X - width;
			end.Y = med0.Y - height/2;
			end.X = bottomright.X - width;
			Line L07 = new Line(start, end);

			// Segments are appended in order L01 to L06, and CloseFigure takes L07 as the closing
			// segment.
			Polyspline poly = new Polyspline();
			poly.AddToTail(L01);
			poly.AddToTail(L02);
			poly.AddToTail(L03);
			poly.AddToTail(L04);
			poly.AddToTail(L05);
			poly.AddToTail(L06);
			poly.CloseFigure(L07);
			

			Rendering.FillGeometryPrimitive(engine, poly);
			Rendering.DrawGeometryPrimitive(engine, poly);

			// The bar is placed 3*width left of the right edge and is one width wide. heightmed *
			// 5 equals the full vertical span, so the bar runs from width before Top to width past
			// Bottom. In the default box it is 0.05 by 1.1.
			Rectangle2D drum = new Rectangle2D(med0.X - 3*width, topright.Y - width, width, heightmed * 5 + 2*width );

			Rendering.FillRectangle(engine, drum);
			Rendering.DrawRectangle(engine, drum);
		}

		protected override void OnAddToDiagram(Document document)
		{
			// The connection points are placed once the element is on a diagram, after the base
			// handling has run.
			base.OnAddToDiagram (document);

			//Move the connection points
			PositionConnectionPoints();
		}

		/// <summary>
		/// Position the connections points
		/// </summary>
		protected override void PositionConnectionPoints()
		{
			// Nothing is positioned unless an Inlet point exists. When it does, Outlet is also set
			// if present, but an Outlet on its own is left where it is.
			if(ConnectionPoints.Contains("Inlet"))
			{
				// Block mode uses the shared block layout and skips the offsets below.
				if( DrawAsBlock == true)
				{
					//we pass to the base method design for the element who draw as a block
					PositionConnectionPointsDrawAsABlock();
					return;

				}
				Point2D point = new Point2D();

				//drawing from left to right or from right to left

				if(DirectionLR == eDirectionLR.LeftToRight)
				{
					if(ConnectionPoints.Contains("Inlet"))
					{
						// Both offset terms evaluate to zero (span * 0.0 and Top - Top), so each
						// point sits exactly on the anchor chosen by PositionType; changing the
						// 0.0 factors moves the points away from that anchor.
						point.X = -(BoundingRectangle.Right - BoundingRectangle.Left)*0.0;
						point.Y = (BoundingRectangle.Top - BoundingRectangle.Top);
						((ElementPoint)ConnectionPoints["Inlet"]).PositionType = ElementPointPositionType.FromLeft;
						((ElementPoint)ConnectionPoints["Inlet"]).Offset = point;
					}
		
					if(ConnectionPoints.Contains("Outlet"))
					{
						point.X = -(BoundingRectangle.Right - BoundingRectangle.Left)*0.0;
						point.Y = (BoundingRectangle.Top - BoundingRectangle.Bottom)*0.0;
						((ElementPoint)ConnectionPoints["Outlet"]).PositionType = ElementPointPositionType.FromRight;
						((ElementPoint)ConnectionPoints["Outlet"]).Offset = point;
					}
				}
					//right to left configuration
				else
				{
					// Right-to-left swaps the anchors, putting Inlet on the right and Outlet on
					// the left, with the same zero offsets.
					if(ConnectionPoints.Contains("Inlet"))
					{
						point.X = -(BoundingRectangle.Right - BoundingRectangle.Left)*0.0;
						point.Y = (BoundingRectangle.Top - BoundingRectangle.Top);
						((ElementPoint)ConnectionPoints["Inlet"]).PositionType = ElementPointPositionType.FromRight;
						((ElementPoint)ConnectionPoints["Inlet"]).Offset = point;
					}
		
					if(ConnectionPoints.Contains("Outlet"))
					{
						point.X = -(BoundingRectangle.Right - BoundingRectangle.Left)*0.0;
						point.Y = (BoundingRectangle.Top - BoundingRectangle.Bottom)*0.0;
						((ElementPoint)ConnectionPoints["Outlet"]).PositionType = ElementPointPositionType.FromLeft;
						((ElementPoint)ConnectionPoints["Outlet"]).Offset = point;
					}
				}
			}
		}
	}
}
