/*
 * Defines a process-flow-diagram tank element whose outline depends on two settings, lid and
 * bottom, and is drawn inside the element's bounding rectangle. DrawShape hands off to DrawSymbol
 * only when ElePicture has no image. DrawSymbol then picks one shell routine and one side-port
 * routine for the lid and bottom pair, and the port routines mirror themselves by DirectionLR. Lid
 * and bottom are stored with the element, copied by CloneInternals, and written and read in a
 * fixed order after the base data. Size or position changes and being added to a diagram both end
 * in PositionConnectionPoints, which sets each known point's anchor and offset from fractions of
 * the bounding rectangle.
 */
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.Serialization;
using DorvoTec;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;


namespace CycadProcessPFDLibrary
{
	/// <summary>
	/// The class adds only the lid and bottom choices; size, direction, picture, bounding rectangle
	/// and connection points are inherited.
	/// </summary>
	[CustomElementTypeAttribute( "TankGeneric", "Jordan", "PFD Library" ) ]
	[TypeConverter( typeof( CycadElementTypeConverter ) ) ]
	internal class TankGeneric : TankBase
	{
		/// <summary>
		/// Lid style. DrawSymbol draws a shell only for the Open and Flat values, and the Flat
		/// versions add a separate line along the top edge.
		/// </summary>
		private eTankLid							lid									= eTankLid.Open;
		/// <summary>
		/// Bottom style. DrawSymbol and PositionConnectionPoints both branch on Flat, Conical and
		/// DeepCone, so a new bottom value needs a branch in each of them.
		/// </summary>
		private eTankBottom							bottom								= eTankBottom.Flat;
		
		/// <summary>
		/// A new tank starts at a size of 1 x 1 in Factor units. OnAddToDiagram relies
		/// on the size having a unit type other than Pixel, OnSizePositionChanged on one other than None.
		/// </summary>
		public TankGeneric() : base()
		{
			Size								= new Size2D( new MeasurementUnit( 1, MeasurementUnitType.Factor ),
				                                              new MeasurementUnit( 1, MeasurementUnitType.Factor ) );
		}

		/// <summary>
		/// Lid and bottom start at their field defaults here; only DeserializeObjectInfo assigns
		/// stored values to them.
		/// </summary>
		[Description("Constructor.")]
		protected TankGeneric(StructuredDeserializationArchive archive) : base( archive )
		{
		}

		[Description("Serializes the object info part for the element.")]
		protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
		{
			// Base data goes first so the stream lines up with DeserializeObjectInfo, which also
			// reads the base part first.
			base.SerializeObjectInfo(archive);

			// This version tag must match the one passed to ReadVersion in DeserializeObjectInfo;
			// change both together.
			archive.WriteVersion(2, 0, 0, 7);

			// Both enums are stored as Int32 with lid before bottom, and the reader takes them in
			// that same order. A new field must be appended in both methods at the same position.
			archive.Write((Int32) lid);
			archive.Write((Int32) bottom);
		}
		[Description("Deserializes the object info part for the element.")]
		protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
		{
			base.DeserializeObjectInfo(archive);

			// Read after the base data and before the two enums, mirroring the write order in
			// SerializeObjectInfo.
			archive.ReadVersion(2, 0, 0, 7);

			// The Int32 is narrowed to short before the enum cast, so in an unchecked context only
			// its low 16 bits reach the enum value.
			lid												= (eTankLid) (short) archive.ReadInt32();
			bottom											= (eTankBottom) (short) archive.ReadInt32();
		}
		/// <summary>
		/// Copies the lid and bottom choices onto the copy the base has already produced. Neither
		/// field depends on resetNontransferableData, so that flag only goes to the base.
		/// </summary>
		protected override void CloneInternals( BaseObject shallowCopy, bool resetNontransferableData )
		{
			base.CloneInternals( shallowCopy, resetNontransferableData );

			// A copy of another type gets only the base work; without this check the as-casts
			// below would yield null and the assignments would throw.
			if( ! ( shallowCopy is TankGeneric ) )
				return;

			( shallowCopy as TankGeneric ).lid = lid;
			( shallowCopy as TankGeneric ).bottom = bottom;
		}

		#region Properties
		// ---------------------------------------------------------------------------------------------------------------------------------------------
		[CategoryAttribute( "Equipment" )]
		[CycadElementAttribute]
		public eTankLid												Lid
		{
			get 
			{
				return lid;
			}
			set 
			{ 
				// Assigning the current value does nothing: no events are raised and there is no
				// redraw.
				if( lid != value ) 
				{ 
					// Changing is raised while the old value is still in place; the field is then
					// set and the element invalidated before Changed is raised.
					RaisePropertyChangingEvent( "Lid" );
				
					lid = value;
					
					// A redraw is needed because DrawSymbol reads Lid to choose between the open
					// and lidded shells.
					Invalidate();
					RaisePropertyChangedEvent( "Lid" );
				} 
			}
		}
		// ---------------------------------------------------------------------------------------------------------------------------------------------
		[CategoryAttribute( "Equipment" )]
		[CycadElementAttribute]
		public eTankBottom											Bottom
		{
			get 
			{
				return bottom;
			}
			set 
			{ 
				// As with Lid, an unchanged value raises no events.
				if( bottom != value ) 
				{ 
					RaisePropertyChangingEvent( "Bottom" );
				
					bottom = value;
					
					// Redraw so that DrawSymbol picks the shell and port routines for the new
					// bottom.
					Invalidate();
					RaisePropertyChangedEvent( "Bottom" );
				} 
			}
		}
		// ---------------------------------------------------------------------------------------------------------------------------------------------
		#endregion

		// Drawing.
		// ---------------------------------------------------------------------------------------------------------------------------------------------
		protected override void DrawShape( IRenderEngine engine )
		{
			// The base shape is drawn first. The tank outline is added on top only when no picture
			// image is set, so a picture takes the place of the symbol.
			base.DrawShape( engine );

			if( ElePicture.Image == null ) 
				DrawSymbol( engine ) ;
		}
		// ---------------------------------------------------------------------------------------------------------------------------------------------
		private void DrawSymbol( IRenderEngine engine )
		{
			// Flat bottom draws the shell and then the side port; both cone bottoms draw the port
			// first and the shell after it. If Lid matches neither Open nor Flat, or Bottom
			// matches none of the three, nothing is drawn.
			if( Bottom == eTankBottom.Flat )
			{
				if( Lid == eTankLid.Open )
				{
					DrawShellOpenFlatBottom( engine );
					DrawSidePort( engine );
				}
				else
					if( Lid == eTankLid.Flat )
					{
						DrawShellLidFlatBottom( engine );
						DrawSidePort( engine );
					}
			}
			else
				if( bottom == eTankBottom.Conical )
				{
					// Conical: the port sits at 0.8 of the height and the shell walls end at 0.85
					// of the height.
					if( Lid == eTankLid.Open )
					{
						DrawSidePortConical( engine );
						DrawShellOpenLidConicalBottom( engine );
					}
					else
						if( lid == eTankLid.Flat )
						{
							DrawSidePortConical( engine );
							DrawShellLidConicalBottom( engine );
						}
				}
				else
					if( bottom == eTankBottom.DeepCone )
					{
						// Deep cone: the walls end at half the height and the port sits near the
						// bottom centre.
						if( Lid == eTankLid.Open )
						{
							DrawSidePortDeepCone( engine );
							DrawShellOpenLidDeepConeBottom( engine );
						}
						else
							if( lid == eTankLid.Flat )
							{
								DrawSidePortDeepCone( engine );
								DrawShellLidDeepConeBottom( engine );
							}
					}
		}
		// ---------------------------------------------------------------------------------------------------------------------------------------------
		private void DrawShellOpenLidDeepConeBottom( IRenderEngine engine )
		{
			// Shared setup for every shell: p1 is the top-left corner. Size, a tenth of the width,
			// is both the length of the horizontal lip at each top corner and how far in from each
			// edge the wall stands. Inset is a constant 0.05 Factor measure that does not follow
			// the rectangle's size.
			Point2D						p1								= new Point2D( BoundingRectangle.Left, BoundingRectangle.Top );
			MeasurementUnit				height							= BoundingRectangle.Bottom - BoundingRectangle.Top;
			MeasurementUnit				width							= BoundingRectangle.Right - BoundingRectangle.Left;
			MeasurementUnit				size							= ( BoundingRectangle.Right - BoundingRectangle.Left ) * 0.1f;
			MeasurementUnit				inset							= new MeasurementUnit( 0.05, MeasurementUnitType.Factor );

			Point2D						pta								= new Point2D();
			Point2D						ptb								= new Point2D();
			Polyspline					pline							= new Polyspline();
			Line						line							= new Line();

			// For a 100 x 200 rectangle at the origin (size 10) the vertices are (0,0), (10,0),
			// (10, 100 - inset), (50,200), (90,100), (90,0), (100,0): lip, left wall down to half
			// the height, cone to the bottom centre, right wall back up, and the right lip.
			pta.X							= p1.X;
			pta.Y							= p1.Y;
			ptb.X							= p1.X + size;
			ptb.Y							= pta.Y;

			line							= new Line( pta, ptb );
			pline.AddToTail( line );

			pta								= ptb;
			ptb.X							= pta.X;
			ptb.Y							= pta.Y + height * 0.5 - inset;

			line							= new Line( pta, ptb );
			pline.AddToTail( line );

			pta								= ptb;
			ptb.X							= p1.X + width / 2;
			ptb.Y							= p1.Y + height;

			line							= new Line( pta, ptb );
			pline.AddToTail( line );

			pta								= ptb;
			ptb.X							= p1.X + width - size;

			ptb.Y							= p1.Y + height * 0.5;

			line							= new Line( pta, ptb );
			pline.AddToTail( line );

			pta								= ptb;
			ptb.X							= pta.X;
			ptb.Y							= p1.Y;

			line							= new Line( pta, ptb );
			pline.AddToTail( line );

			pta								= ptb;
			ptb.X							= pta.X + size;
			ptb.Y							= pta.Y;

			line							= new Line( pta, ptb );
			pline.AddToTail( line );

			// The outline is filled before it is stroked, so the stroke sits on top of the fill.
			// The two deep cone shells are the only shells that get a fill call.
			Rendering.FillGeometryPrimitive( engine, pline );
			Rendering.DrawGeometryPrimitive( engine, pline );
		}
		// ---------------------------------------------------------------------------------------------------------------------------------------------
		private void DrawShellLidDeepConeBottom( IRenderEngine engine )
		{
			Point2D						p1								= new Point2D( BoundingRectangle.Left, BoundingRectangle.Top );
			MeasurementUnit				height							= BoundingRectangle.Bottom - BoundingRectangle.Top;
			MeasurementUnit				width							= BoundingRectangle.Right - BoundingRectangle.Left;
			MeasurementUnit				size							= ( BoundingRectangle.Right - BoundingRectangle.Left ) * 0.1f;
			MeasurementUnit				inset							= new MeasurementUnit( 0.05, MeasurementUnitType.Factor );

			Point2D						pta								= new Point2D();
			Point2D						ptb								= new Point2D();
			Polyspline					pline							= new Polyspline();
			Line						line							= new Line();

			// With a lid, the outline starts inset below the top, so the lid line drawn at the
			// very top stays apart from the lips.
			pta.X							= p1.X;
			pta.Y							= p1.Y + inset;
			ptb.X							= p1.X + size;
			ptb.Y							= pta.Y;

			line							= new Line( pta, ptb );
			pline.AddToTail( line );

			pta								= ptb;
			ptb.X							= pta.X;
			// pta.Y already includes the inset, so subtracting it puts the left wall end at
			// exactly half the height: for height 200 that is top + 100, the same as the right
			// wall.
			ptb.Y							= pta.Y + height * 0.5 - inset;

			line							= new Line( pta, ptb );
			pline.AddToTail( line );

			pta								= ptb;
			ptb.X							= p1.X + width / 2;
			ptb.Y							= p1.Y + height;

			line							= new Line( pta, ptb );
			pline.AddToTail( line );

			pta								= ptb;
			ptb.X							= p1.X + width - size;

			ptb.Y							= p1.Y + height * 0.5;

			line							= new Line( pta, ptb );
			pline.AddToTail( line );

			pta								= ptb;
			ptb.X							= pta.X;
			ptb.Y							= p1.Y + inset;

			line							= new Line( pta, ptb );
			pline.AddToTail( line );

			pta								= ptb;
			ptb.X							= pta.X + size;
			ptb.Y							= pta.Y;

			line							= new Line( pta, ptb );
			pline.AddToTail( line );

			// Filled and stroked like the open deep cone. The lid line below is drawn afterwards,
			// so the fill does not cover it.
			Rendering.FillGeometryPrimitive( engine, pline );
			Rendering.DrawGeometryPrimitive( engine, pline );

			// The lid is a single full-width line along the top edge. It is stroked only and kept
			// out of the polyspline.
			pta.X							= p1.X;
			pta.Y							= p1.Y;
			ptb.X							= pta.X + width;
			ptb.Y							= p1.Y;

			line							= new Line( pta, ptb );

			Rendering.DrawGeometryPrimitive( engine, line );
		}
		// ---------------------------------------------------------------------------------------------------------------------------------------------
		private void DrawShellOpenLidConicalBottom( IRenderEngine engine )
		{
			Point2D						p1								= new Point2D( BoundingRectangle.Left, BoundingRectangle.Top );
			MeasurementUnit				height							= BoundingRectangle.Bottom - BoundingRectangle.Top;
			MeasurementUnit				width							= BoundingRectangle.Right - BoundingRectangle.Left;
			MeasurementUnit				size							= ( BoundingRectangle.Right - BoundingRectangle.Left ) * 0.1f;

			Point2D						pta								= new Point2D();
			Point2D						ptb								= new Point2D();
			Polyspline					pline							= new Polyspline();
			Line						line							= new Line();

			// Same path as the open deep cone, but the walls end at 0.85 of the height, which
			// gives a short cone. For a 100 x 200 rectangle at the origin the vertices are (0,0),
			// (10,0), (10,170), (50,200), (90,170), (90,0), (100,0).
			pta.X							= p1.X;
			pta.Y							= p1.Y;
			ptb.X							= p1.X + size;
			ptb.Y							= pta.Y;

			line							= new Line( pta, ptb );
			pline.AddToTail( line );

			pta								= ptb;
			ptb.X							= pta.X;
			ptb.Y							= p1.Y + height * 0.85;

			line							= new Line( pta, ptb );
			pline.AddToTail( line );

			pta								= ptb;
			ptb.X							= p1.X + width / 2;
			ptb.Y							= p1.Y + height;

			line							= new Line( pta, ptb );
			pline.AddToTail( line );

			pta								= ptb;
			ptb.X							= p1.X + width - size;

			ptb.Y							= p1.Y + height * 0.85;

			line							= new Line( pta, ptb );
			pline.AddToTail( line );

			pta								= ptb;
			ptb.X							= pta.X;
			ptb.Y							= p1.Y;

			line							= new Line( pta, ptb );
			pline.AddToTail( line );

			pta								= ptb;
			ptb.X							= pta.X + size;
			ptb.Y							= pta.Y;

			line							= new Line( pta, ptb );
			pline.AddToTail( line );

			// Conical shells are stroked without a fill call.
			Rendering.DrawGeometryPrimitive( engine, pline );
		}
		// ---------------------------------------------------------------------------------------------------------------------------------------------
		private void DrawShellLidConicalBottom( IRenderEngine engine )
		{
			Point2D						p1								= new Point2D( BoundingRectangle.Left, BoundingRectangle.Top );
			MeasurementUnit				height							= BoundingRectangle.Bottom - BoundingRectangle.Top;
			MeasurementUnit				width							= BoundingRectangle.Right - BoundingRectangle.Left;
			MeasurementUnit				size							= ( BoundingRectangle.Right - BoundingRectangle.Left ) * 0.1f;
			MeasurementUnit				inset							= new MeasurementUnit( 0.05, MeasurementUnitType.Factor );

			Point2D						pta								= new Point2D();
			Point2D						ptb								= new Point2D();
			Polyspline					pline							= new Polyspline();
			Line						line							= new Line();

			// Starts inset below the top for the same reason as the lidded deep cone.
			pta.X							= p1.X;
			pta.Y							= p1.Y + inset;
			ptb.X							= p1.X + size;
			ptb.Y							= pta.Y;

			line							= new Line( pta, ptb );
			pline.AddToTail( line );

			pta								= ptb;
			ptb.X							= pta.X;
			// Starting at top + inset and then subtracting inset puts both wall ends at top + 0.85
			// of the height, which is 170 for height 200.
			ptb.Y							= pta.Y + height * 0.85 - inset;

			line							= new Line( pta, ptb );
			pline.AddToTail( line );

			pta								= ptb;
			ptb.X							= p1.X + width / 2;
			ptb.Y							= p1.Y + height;

			line							= new Line( pta, ptb );
			pline.AddToTail( line );

			pta								= ptb;
			ptb.X							= p1.X + width - size;

			ptb.Y							= p1.Y + height * 0.85;

			line							= new Line( pta, ptb );
			pline.AddToTail( line );

			pta								= ptb;
			ptb.X							= pta.X;
			ptb.Y							= p1.Y + inset;

			line							= new Line( pta, ptb );
			pline.AddToTail( line );

			pta								= ptb;
			ptb.X							= pta.X + size;
			ptb.Y							= pta.Y;

			line							= new Line( pta, ptb );
			pline.AddToTail( line );

			Rendering.DrawGeometryPrimitive( engine, pline );

			// Lid line across the full width at the top edge, drawn after the shell.
			pta.X							= p1.X;
			pta.Y							= p1.Y;
			ptb.X							= pta.X + width;
			ptb.Y							= p1.Y;

			line							= new Line( pta, ptb );
			Rendering.DrawGeometryPrimitive( engine, line );
		}
		// ---------------------------------------------------------------------------------------------------------------------------------------------
		private void DrawShellLidFlatBottom( IRenderEngine engine )
		{
			Point2D						p1								= new Point2D( BoundingRectangle.Left, BoundingRectangle.Top );
			MeasurementUnit				height							= BoundingRectangle.Bottom - BoundingRectangle.Top;
			MeasurementUnit				width							= BoundingRectangle.Right - BoundingRectangle.Left;
			MeasurementUnit				size							= ( BoundingRectangle.Right - BoundingRectangle.Left ) * 0.1f;
			MeasurementUnit				inset							= new MeasurementUnit( 0.05, MeasurementUnitType.Factor );

			Point2D						pta								= new Point2D();
			Point2D						ptb								= new Point2D();
			Polyspline					pline							= new Polyspline();
			Line						line							= new Line();

			// From (L, T + inset) the path runs to the lip end, down to the bottom edge, across
			// width - 2 * size, back up to T + inset and out to the right edge. For width 100, the
			// bottom run is 80 long.
			pta.X							= p1.X;
			pta.Y							= p1.Y + inset;
			ptb.X							= p1.X + size;
			ptb.Y							= pta.Y;

			line							= new Line( pta, ptb );
			pline.AddToTail( line );

			pta								= ptb;
			ptb.X							= pta.X;
			// The path has already moved down by the inset, so it goes down height - inset more
			// and ends exactly on the bottom edge.
			ptb.Y							= pta.Y + height - inset;

			line							= new Line( pta, ptb );
			pline.AddToTail( line );

			pta								= ptb;
			ptb.X							= pta.X + width - 2 * size;
			ptb.Y							= pta.Y;

			line							= new Line( pta, ptb );
			pline.AddToTail( line );

			pta								= ptb;
			ptb.X							= pta.X;
			// Climbs back up to T + inset, so the right lip lines up with the left one.
			ptb.Y							= pta.Y - height + inset;

			line							= new Line( pta, ptb );
			pline.AddToTail( line );

			pta								= ptb;
			ptb.X							= pta.X + size;
			ptb.Y							= pta.Y;

			line							= new Line( pta, ptb );
			pline.AddToTail( line );

			Rendering.DrawGeometryPrimitive( engine, pline );

			// The lid line spans the full width at T, above both lips.
			pta.X							= p1.X;
			pta.Y							= p1.Y;
			ptb.X							= pta.X + width;
			ptb.Y							= p1.Y;

			line							= new Line( pta, ptb );
			Rendering.DrawGeometryPrimitive( engine, line );
		}
		// ---------------------------------------------------------------------------------------------------------------------------------------------
		private void DrawSidePort( IRenderEngine engine )
		{
			Point2D						p1								= new Point2D( BoundingRectangle.Left, BoundingRectangle.Top );
			MeasurementUnit				height							= BoundingRectangle.Bottom - BoundingRectangle.Top;
			MeasurementUnit				width							= BoundingRectangle.Right - BoundingRectangle.Left;
			MeasurementUnit				size							= ( BoundingRectangle.Right - BoundingRectangle.Left ) * 0.1f;
			MeasurementUnit				inset							= new MeasurementUnit( 0.05, MeasurementUnitType.Factor );

			Point2D						pta								= new Point2D();
			Point2D						ptb								= new Point2D();
			Line						line							= new Line();

			// The port is a stub near the foot of the wall on the side DirectionLR names. A
			// horizontal line at 0.9 of the height runs from the wall to inset short of the outer
			// edge, and two vertical ticks from 0.85 to 0.95 of the height sit at that end point
			// and at the edge. For width 100 the line runs from x = 90 to 100 - inset.
			if( DirectionLR == eDirectionLR.LeftToRight )
			{
				pta.X							= p1.X + width - size;
				pta.Y							= p1.Y + height * 0.9;
				ptb.X							= p1.X + width - inset;
				ptb.Y							= pta.Y;

				line							= new Line( pta, ptb );
				Rendering.DrawGeometryPrimitive( engine, line );

				pta.X							= p1.X + width - inset;
				pta.Y							= p1.Y + height * 0.95;
				ptb.X							= pta.X;
				ptb.Y							= p1.Y + height * 0.85;

				line							= new Line( pta, ptb );
				Rendering.DrawGeometryPrimitive( engine, line );

				pta.X							= p1.X + width;
				pta.Y							= p1.Y + height * 0.95;
				ptb.X							= pta.X;
				ptb.Y							= p1.Y + height * 0.85;

				line							= new Line( pta, ptb );
				Rendering.DrawGeometryPrimitive( engine, line );
			}
			else
				if( DirectionLR == eDirectionLR.RightToLeft )
				{
					pta.X							= p1.X + size;
					pta.Y							= p1.Y + height * 0.9;
					ptb.X							= p1.X + inset;
					ptb.Y							= pta.Y;

					line							= new Line( pta, ptb );
					Rendering.DrawGeometryPrimitive( engine, line );

					pta.X							= p1.X + inset;
					pta.Y							= p1.Y + height * 0.95;
					ptb.X							= pta.X;
					ptb.Y							= p1.Y + height * 0.85;

					line							= new Line( pta, ptb );
					Rendering.DrawGeometryPrimitive( engine, line );

					pta.X							= p1.X;
					pta.Y							= p1.Y + height * 0.95;
					ptb.X							= pta.X;
					ptb.Y							= p1.Y + height * 0.85;

					line							= new Line( pta, ptb );
					Rendering.DrawGeometryPrimitive( engine, line );
				}
		}
		// ---------------------------------------------------------------------------------------------------------------------------------------------
		private void DrawSidePortConical( IRenderEngine engine )
		{
			Point2D						p1								= new Point2D( BoundingRectangle.Left, BoundingRectangle.Top );
			MeasurementUnit				height							= BoundingRectangle.Bottom - BoundingRectangle.Top;
			MeasurementUnit				width							= BoundingRectangle.Right - BoundingRectangle.Left;
			MeasurementUnit				size							= ( BoundingRectangle.Right - BoundingRectangle.Left ) * 0.1f;
			MeasurementUnit				inset							= new MeasurementUnit( 0.05, MeasurementUnitType.Factor );

			Point2D						pta								= new Point2D();
			Point2D						ptb								= new Point2D();
			Line						line							= new Line();

			// Same stub, raised to 0.8 of the height with ticks from 0.75 to 0.85, so it sits
			// above the 0.85 line where the conical walls meet the cone.
			if( DirectionLR == eDirectionLR.LeftToRight )
			{
				pta.X							= p1.X + width - size;
				pta.Y							= p1.Y + height * 0.8;
				ptb.X							= p1.X + width - inset;
				ptb.Y							= pta.Y;

				line							= new Line( pta, ptb );
				Rendering.DrawGeometryPrimitive( engine, line );

				pta.X							= p1.X + width - inset;
				pta.Y							= p1.Y + height * 0.85;
				ptb.X							= pta.X;
				ptb.Y							= p1.Y + height * 0.75;

				line							= new Line( pta, ptb );
				Rendering.DrawGeometryPrimitive( engine, line );

				pta.X							= p1.X + width;
				pta.Y							= p1.Y + height * 0.85;
				ptb.X							= pta.X;
				ptb.Y							= p1.Y + height * 0.75;

				line							= new Line( pta, ptb );
				Rendering.DrawGeometryPrimitive( engine, line );
			}
			else
				if( DirectionLR == eDirectionLR.RightToLeft )
				{
					pta.X							= p1.X + size;
					pta.Y							= p1.Y + height * 0.8;
					ptb.X							= p1.X + inset;
					ptb.Y							= pta.Y;

					line							= new Line( pta, ptb );
					Rendering.DrawGeometryPrimitive( engine, line );

					pta.X							= p1.X + inset;
					pta.Y							= p1.Y + height * 0.85;
					ptb.X							= pta.X;
					ptb.Y							= p1.Y + height * 0.75;

					line							= new Line( pta, ptb );
					Rendering.DrawGeometryPrimitive( engine, line );

					pta.X							= p1.X;
					pta.Y							= p1.Y + height * 0.85;
					ptb.X							= pta.X;
					ptb.Y							= p1.Y + height * 0.75;

					line							= new Line( pta, ptb );
					Rendering.DrawGeometryPrimitive( engine, line );
				}
		}
		// ---------------------------------------------------------------------------------------------------------------------------------------------
		private void DrawSidePortDeepCone( IRenderEngine engine )
		{
			// Has no size value: the stub is placed from the width's centre and quarters, because
			// the deep cone walls stop at half the height.
			Point2D						p1								= new Point2D( BoundingRectangle.Left, BoundingRectangle.Top );
			MeasurementUnit				height							= BoundingRectangle.Bottom - BoundingRectangle.Top;
			MeasurementUnit				width							= BoundingRectangle.Right - BoundingRectangle.Left;
			MeasurementUnit				inset							= new MeasurementUnit( 0.05, MeasurementUnitType.Factor );

			Point2D						pta								= new Point2D();
			Point2D						ptb								= new Point2D();
			Line						line							= new Line();

			if( DirectionLR == eDirectionLR.LeftToRight )
			{
				// The line starts at the horizontal centre, at 0.9 of the height, and runs out to
				// three quarters of the width less the inset. For width 100 at the origin, x runs
				// from 50 to 75 - inset, with ticks at 75 - inset and at 75.
				pta.X							= p1.X + width / 2;
				pta.Y							= p1.Y + height * 0.9;
				ptb.X							= p1.X + width * 0.75 - inset;
				ptb.Y							= pta.Y;

				line							= new Line( pta, ptb );
				Rendering.DrawGeometryPrimitive( engine, line );

				pta.X							= p1.X + width * 0.75 - inset;
				pta.Y							= p1.Y + height * 0.95;
				ptb.X							= pta.X;
				ptb.Y							= p1.Y + height * 0.85;

				line							= new Line( pta, ptb );
				Rendering.DrawGeometryPrimitive( engine, line );

				pta.X							= p1.X + width * 0.75;
				pta.Y							= p1.Y + height * 0.95;
				ptb.X							= pta.X;
				ptb.Y							= p1.Y + height * 0.85;

				line							= new Line( pta, ptb );
				Rendering.DrawGeometryPrimitive( engine, line );
			}
			else
				if( DirectionLR == eDirectionLR.RightToLeft )
				{
					// Mirrored: the line runs out to a quarter of the width plus the inset, with
					// ticks at W/4 + inset and at W/4.
					pta.X							= p1.X + width / 2;
					pta.Y							= p1.Y + height * 0.9;
					ptb.X							= p1.X + width / 4 + inset;
					ptb.Y							= pta.Y;

					line							= new Line( pta, ptb );
					Rendering.DrawGeometryPrimitive( engine, line );

					pta.X							= p1.X + width / 4 + inset;
					pta.Y							= p1.Y + height * 0.95;
					ptb.X							= pta.X;
					ptb.Y							= p1.Y + height * 0.85;

					line							= new Line( pta, ptb );
					Rendering.DrawGeometryPrimitive( engine, line );

					pta.X							= p1.X + width / 4;
					pta.Y							= p1.Y + height * 0.95;
					ptb.X							= pta.X;
					ptb.Y							= p1.Y + height * 0.85;

					line							= new Line( pta, ptb );
					Rendering.DrawGeometryPrimitive( engine, line );
				}
		}
		// ---------------------------------------------------------------------------------------------------------------------------------------------
		private void DrawShellOpenFlatBottom( IRenderEngine engine )
		{
			Point2D						p1								= new Point2D( BoundingRectangle.Left, BoundingRectangle.Top );
			MeasurementUnit				height							= BoundingRectangle.Bottom - BoundingRectangle.Top;
			MeasurementUnit				width							= BoundingRectangle.Right - BoundingRectangle.Left;
			MeasurementUnit				size							= ( BoundingRectangle.Right - BoundingRectangle.Left ) * 0.1f;

			Point2D						pta								= new Point2D();
			Point2D						ptb								= new Point2D();

			Polyspline					pline							= new Polyspline();

			Line						line							= new Line();

			// Open rectangular vessel: lips at the top, walls size in from each edge over the full
			// height, and a floor of width - 2 * size. With no lid line, the top between the lips
			// stays open. For a 100 x 200 rectangle at the origin: (0,0), (10,0), (10,200),
			// (90,200), (90,0), (100,0).
			pta.X							= p1.X;
			pta.Y							= p1.Y;
			ptb.X							= p1.X + size;
			ptb.Y							= p1.Y;

			line							= new Line( pta, ptb );
			pline.AddToTail( line );

			//-----------------

			pta								= ptb;
			ptb.X							= pta.X;
			ptb.Y							= pta.Y + height;

			line							= new Line( pta, ptb );
			pline.AddToTail( line );

			//-----------------

			pta								= ptb;
			ptb.X							= pta.X + width - 2 * size;
			ptb.Y							= pta.Y;

			line							= new Line( pta, ptb );
			pline.AddToTail( line );

			//-----------------

			pta								= ptb;
			ptb.X							= pta.X;
			ptb.Y							= pta.Y - height;

			line							= new Line( pta, ptb );
			pline.AddToTail( line );

			pta								= ptb;
			ptb.X							= pta.X + size;
			ptb.Y							= pta.Y;

			line							= new Line( pta, ptb );
			pline.AddToTail( line );

			Rendering.DrawGeometryPrimitive( engine, pline );
		}
		// ---------------------------------------------------------------------------------------------------------------------------------------------
		protected override void OnSizePositionChanged( EventArgs e )
		{
			// The base call comes first. The connection point offsets below are then computed from
			// the current BoundingRectangle.
			base.OnSizePositionChanged( e );

			// A size that has lost its unit type is switched to Factor before any points are
			// positioned.
			if( Size.GetUnitType() == MeasurementUnitType.None )
			{
				Size.SetUnitType( MeasurementUnitType.Factor );
			}

			// Offsets are fractions of the bounding rectangle, so they have to be recomputed after
			// each resize or move.
			PositionConnectionPoints();
		}
		// ---------------------------------------------------------------------------------------------------------------------------------------------
		protected override void OnAddToDiagram( Document document )
		{
			base.OnAddToDiagram( document );

			// A tank added with its size still in pixels (not sized yet) gets the default 1 x 1 Factor size, the same as
			// the constructor gives.
			if( Size.GetUnitType() == MeasurementUnitType.Pixel )
			{
				Size								= new Size2D( new MeasurementUnit(  1, MeasurementUnitType.Factor ),
					                                                  new MeasurementUnit(  1, MeasurementUnitType.Factor ) );
			}

			// Points are placed again after any size reset, so their offsets match the size the
			// tank ends up with.
			PositionConnectionPoints();
		}
		// ---------------------------------------------------------------------------------------------------------------------------------------------
		#region Properties

		[CategoryAttribute( "Process Unit" )]
		[Description( "The equipment number or tag." )]
		[CycadElementAttribute]
		public new EquipmentTagAndPosition												EquipmentTagAndPosition
		{
			get 
			{
				return base.EquipmentTagAndPosition;
			}
			set 
			{ 
				// Redeclared with its own category and description, while the value is still
				// stored in the base property. Events and a redraw happen only when the new value
				// differs under !=.
				if( base.EquipmentTagAndPosition != value ) 
				{ 
					// Both events are raised with false as the second argument, unlike Lid and
					// Bottom, which use the one-argument form.
					RaisePropertyChangingEvent( "EquipmentTagAndPosition", false );
				
					base.EquipmentTagAndPosition = value;
					
					Invalidate( );
					RaisePropertyChangedEvent( "EquipmentTagAndPosition", false );
				} 
			}
		}

		#endregion

		// ---------------------------------------------------------------------------------------------------------------------------------------------
		protected override void PositionConnectionPoints()
		{
			// Nothing is positioned unless an "Inlet" point exists. A tank without one keeps
			// whatever offsets its points already have.
			if( ConnectionPoints.Contains( "Inlet" ) )
			{
				// Block drawing uses the block layout instead of the shape-specific offsets below.
				if( DrawAsBlock )
				{
					PositionConnectionPointsDrawAsABlock();
				}
				else
				{
					// pt is filled in again for each point before it becomes that point's Offset.
					// X is a fraction of the width and Y a fraction of the height, taken from the
					// anchor that PositionType names.
					Point2D						pt								= new Point2D();

					// A flat bottom places up to six named points. The cone bottoms place only
					// Inlet and Outlet, so their other points keep earlier offsets. If Bottom
					// matches none of the three, nothing is placed.
					if( Bottom == eTankBottom.Flat )
					{
						// For a 100 x 200 rectangle: Inlet (-30, 0) from Left, Outlet (0, -20)
						// from Bottom, Inlet2 (30, 0) from Right, Gas In (10, -40) from CenterTop,
						// Vent (-20, 0) and Outlet2 (-20, 40) from CenterBottom.
						if( DirectionLR == eDirectionLR.LeftToRight )
						{
							if( ConnectionPoints.Contains( "Inlet" ) )
							{
								pt.X							= ( -( BoundingRectangle.Right - BoundingRectangle.Left ) * 0.3 );
								// Top minus Top gives a zero Y in the rectangle's own measurement
								// units.
								pt.Y							= ( BoundingRectangle.Top - BoundingRectangle.Top );

								ConnectionPoints[ "Inlet" ].PositionType	= ElementPointPositionType.Left;     
								ConnectionPoints[ "Inlet" ].Offset			= pt;
							}

							if( ConnectionPoints.Contains( "Outlet" ) )
							{
								pt.X							= ( -( BoundingRectangle.Right - BoundingRectangle.Left ) * 0.0 );
								// Top minus Bottom is the negative height, so for height 200 this
								// gives -20.
								pt.Y							= ( BoundingRectangle.Top - BoundingRectangle.Bottom ) * 0.1;

								ConnectionPoints[ "Outlet" ].PositionType	= ElementPointPositionType.Bottom;     
								ConnectionPoints[ "Outlet" ].Offset			= pt;
							}

							if( ConnectionPoints.Contains( "Inlet2" ) )
							{
								pt.X							= ( ( BoundingRectangle.Right - BoundingRectangle.Left ) * 0.3 );
								pt.Y							= ( BoundingRectangle.Top - BoundingRectangle.Top );

								ConnectionPoints[ "Inlet2" ].PositionType	= ElementPointPositionType.Right;     
								ConnectionPoints[ "Inlet2" ].Offset			= pt;
							}

							if( ConnectionPoints.Contains( "Gas In" ) )
							{
								pt.X							= ( ( BoundingRectangle.Right - BoundingRectangle.Left ) * 0.1 );
								pt.Y							= ( -( BoundingRectangle.Bottom - BoundingRectangle.Top ) * 0.2 );

								ConnectionPoints[ "Gas In" ].PositionType	= ElementPointPositionType.CenterTop;     
								ConnectionPoints[ "Gas In" ].Offset			= pt;
							}

							if( ConnectionPoints.Contains( "Vent" ) )
							{
								pt.X							= ( -( BoundingRectangle.Right - BoundingRectangle.Left ) * 0.2 );
								pt.Y							= ( ( BoundingRectangle.Bottom - BoundingRectangle.Top ) * 0.0 );

								ConnectionPoints[ "Vent" ].PositionType	= ElementPointPositionType.CenterBottom;     
								ConnectionPoints[ "Vent" ].Offset			= pt;
							}

							if( ConnectionPoints.Contains( "Outlet2" ) )
							{
								pt.X							= ( -( BoundingRectangle.Right - BoundingRectangle.Left ) * 0.2 );
								pt.Y							= ( ( BoundingRectangle.Bottom - BoundingRectangle.Top ) * 0.2 );

								ConnectionPoints[ "Outlet2" ].PositionType	= ElementPointPositionType.CenterBottom;     
								ConnectionPoints[ "Outlet2" ].Offset			= pt;
							}
						}
						else
						{
							// Any direction other than LeftToRight lands here, not only
							// RightToLeft, unlike the drawing routines, which test RightToLeft
							// explicitly. For 100 x 200: Inlet (-20, 0) and Inlet2 (-30, 0) from
							// CenterBottom, Outlet (0, -20) from CenterTop, Gas In (-10, -40) from
							// Bottom, Vent (20, 0) and Outlet2 (20, 40) from Right.
							if( ConnectionPoints.Contains( "Inlet" ) )
							{
								pt.X							= ( -( BoundingRectangle.Right - BoundingRectangle.Left ) * 0.2 );
								pt.Y							= ( BoundingRectangle.Top - BoundingRectangle.Top );

								ConnectionPoints[ "Inlet" ].PositionType	= ElementPointPositionType.CenterBottom;     
								ConnectionPoints[ "Inlet" ].Offset			= pt;
							}

							if( ConnectionPoints.Contains( "Outlet" ) )
							{
								pt.X							= ( ( BoundingRectangle.Right - BoundingRectangle.Left ) * 0.0 );
								pt.Y							= ( -( BoundingRectangle.Bottom - BoundingRectangle.Top ) * 0.1 );

								ConnectionPoints[ "Outlet" ].PositionType	= ElementPointPositionType.CenterTop;     
								ConnectionPoints[ "Outlet" ].Offset			= pt;
							}

							if( ConnectionPoints.Contains( "Inlet2" ) )
							{
								pt.X							= ( -( BoundingRectangle.Right - BoundingRectangle.Left ) * 0.3 );
								pt.Y							= ( BoundingRectangle.Top - BoundingRectangle.Top );

								ConnectionPoints[ "Inlet2" ].PositionType	= ElementPointPositionType.CenterBottom;     
								ConnectionPoints[ "Inlet2" ].Offset			= pt;
							}

							if( ConnectionPoints.Contains( "Gas In" ) )
							{
								pt.X							= ( -( BoundingRectangle.Right - BoundingRectangle.Left ) * 0.1 );
								pt.Y							= ( -( BoundingRectangle.Bottom - BoundingRectangle.Top ) * 0.2 );

								ConnectionPoints[ "Gas In" ].PositionType	= ElementPointPositionType.Bottom;     
								ConnectionPoints[ "Gas In" ].Offset			= pt;
							}

							if( ConnectionPoints.Contains( "Vent" ) )
							{
								pt.X							= ( ( BoundingRectangle.Right - BoundingRectangle.Left ) * 0.2 );
								pt.Y							= ( ( BoundingRectangle.Bottom - BoundingRectangle.Top ) * 0.0 );

								ConnectionPoints[ "Vent" ].PositionType	= ElementPointPositionType.Right;     
								ConnectionPoints[ "Vent" ].Offset			= pt;
							}

							if( ConnectionPoints.Contains( "Outlet2" ) )
							{
								pt.X							= ( ( BoundingRectangle.Right - BoundingRectangle.Left ) * 0.2 );
								pt.Y							= ( ( BoundingRectangle.Bottom - BoundingRectangle.Top ) * 0.2 );

								ConnectionPoints[ "Outlet2" ].PositionType	= ElementPointPositionType.Right;     
								ConnectionPoints[ "Outlet2" ].Offset			= pt;
							}
						}
					}
					else
						if( Bottom == eTankBottom.Conical )
						{
							// For 100 x 200, LeftToRight gives Inlet (20, 0) from Right and Outlet
							// (0, -40) from Bottom.
							if( DirectionLR == eDirectionLR.LeftToRight )
							{
								if( ConnectionPoints.Contains( "Inlet" ) )
								{
									pt.X							= ( ( BoundingRectangle.Right - BoundingRectangle.Left ) * 0.2 );
									pt.Y							= ( BoundingRectangle.Top - BoundingRectangle.Top );

									ConnectionPoints[ "Inlet" ].PositionType	= ElementPointPositionType.Right;     
									ConnectionPoints[ "Inlet" ].Offset			= pt;
								}

								if( ConnectionPoints.Contains( "Outlet" ) )
								{
									pt.X							= ( -( BoundingRectangle.Right - BoundingRectangle.Left ) * 0.0 );
									pt.Y							= ( BoundingRectangle.Top - BoundingRectangle.Bottom ) * 0.2;

									ConnectionPoints[ "Outlet" ].PositionType	= ElementPointPositionType.Bottom;     
									ConnectionPoints[ "Outlet" ].Offset			= pt;
								}
							}
							else
							{
								// For 100 x 200, any other direction gives Inlet (-20, 0) from
								// CenterBottom and Outlet (0, -40) from CenterTop.
								if( ConnectionPoints.Contains( "Inlet" ) )
								{
									pt.X							= ( -( BoundingRectangle.Right - BoundingRectangle.Left ) * 0.2 );
									pt.Y							= ( BoundingRectangle.Top - BoundingRectangle.Top );

									ConnectionPoints[ "Inlet" ].PositionType	= ElementPointPositionType.CenterBottom;     
									ConnectionPoints[ "Inlet" ].Offset			= pt;
								}

								if( ConnectionPoints.Contains( "Outlet" ) )
								{
									pt.X							= ( ( BoundingRectangle.Right - BoundingRectangle.Left ) * 0.0 );
									pt.Y							= ( -( BoundingRectangle.Bottom - BoundingRectangle.Top ) * 0.2 );

									ConnectionPoints[ "Outlet" ].PositionType	= ElementPointPositionType.CenterTop;     
									ConnectionPoints[ "Outlet" ].Offset			= pt;
								}
							}
						}
						else
							if( Bottom == eTankBottom.DeepCone )
							{
								// For 100 x 200, LeftToRight gives Inlet (20, 0) from Right and
								// Outlet (-25, -20) from Bottom.
								if( DirectionLR == eDirectionLR.LeftToRight )
								{
									if( ConnectionPoints.Contains( "Inlet" ) )
									{
										pt.X							= ( ( BoundingRectangle.Right - BoundingRectangle.Left ) * 0.2 );
										pt.Y							= ( BoundingRectangle.Top - BoundingRectangle.Top );

										ConnectionPoints[ "Inlet" ].PositionType	= ElementPointPositionType.Right;     
										ConnectionPoints[ "Inlet" ].Offset			= pt;
									}

									if( ConnectionPoints.Contains( "Outlet" ) )
									{
										pt.X							= ( -( BoundingRectangle.Right - BoundingRectangle.Left ) * 0.25 );
										pt.Y							= ( BoundingRectangle.Top - BoundingRectangle.Bottom ) * 0.1;

										ConnectionPoints[ "Outlet" ].PositionType	= ElementPointPositionType.Bottom;     
										ConnectionPoints[ "Outlet" ].Offset			= pt;
									}
								}
								else
								{
									// For 100 x 200, any other direction gives Inlet (-20, 0) from
									// CenterBottom and Outlet (25, -20) from CenterTop.
									if( ConnectionPoints.Contains( "Inlet" ) )
									{
										pt.X							= ( -( BoundingRectangle.Right - BoundingRectangle.Left ) * 0.2 );
										pt.Y							= ( BoundingRectangle.Top - BoundingRectangle.Top );

										ConnectionPoints[ "Inlet" ].PositionType	= ElementPointPositionType.CenterBottom;     
										ConnectionPoints[ "Inlet" ].Offset			= pt;
									}

									if( ConnectionPoints.Contains( "Outlet" ) )
									{
										pt.X							= ( ( BoundingRectangle.Right - BoundingRectangle.Left ) * 0.25 );
										pt.Y							= ( -( BoundingRectangle.Bottom - BoundingRectangle.Top ) * 0.1 );

										ConnectionPoints[ "Outlet" ].PositionType	= ElementPointPositionType.CenterTop;     
										ConnectionPoints[ "Outlet" ].Offset			= pt;
									}
								}
							}
				}
			}
		}
		// ---------------------------------------------------------------------------------------------------------------------------------------------
	}
}
