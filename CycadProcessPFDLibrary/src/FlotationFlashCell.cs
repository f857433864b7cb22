/*
 * Defines a process-flow-diagram element derived from FlotationBase, created at 1 x 1.5 inches
 * with its connections protected. When the element has no picture image, it draws a vector symbol:
 * a closed band across the top, drawn over an open outline that narrows toward the bottom,
 * mirrored according to DirectionLR. Adding the element to a diagram, and every size or position
 * change, calls PositionConnectionPoints, which places the Feed, Tailings and Concentrate points
 * against the current bounding rectangle. Serialization adds only a version stamp after the base
 * class's data, so reading must follow the same order as writing.
 */
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.CycadDOM.Library;
using IxdaLio.Serialization;
using DorvoTec;
using System;
using System.ComponentModel;
using System.Xml;

namespace CycadProcessPFDLibrary
{
    [CustomElementType( "FlotationFlashCell", "Syterix", "PFD Library" )]
    [TypeConverter( typeof( DorvoTec.CycadElementTypeConverter ) )]
    class FlotationFlashCell : FlotationBase
    {
        #region Constructors

        public FlotationFlashCell()
					: base()
        {
            // This default is applied again in OnAddToDiagram if the size is still in pixels when
            // the element is added, so the two values should be kept equal.
            Size = new Size2D( new MeasurementUnit( 1.00, MeasurementUnitType.Inch ), new MeasurementUnit( 1.50, MeasurementUnitType.Inch ) );
            Behavior.Protection = Protection.Connections;
        }

				#endregion

				#region Serialization
		
				[Description( "Constructor." )]
        protected FlotationFlashCell( StructuredDeserializationArchive archive )
            : base( archive ) { }

				/// <summary>
				/// The class keeps no fields of its own, so cloning only defers to the base copy.
				/// </summary>
				protected override void CloneInternals( BaseObject shallowCopy, bool resetNontransferableData )
        {
            base.CloneInternals( shallowCopy, resetNontransferableData );
        }

        [Description( "Serializes the object info part for the element." )]
        protected override void SerializeObjectInfo( StructuredSerializationArchive archive )
        {
            base.SerializeObjectInfo( archive );
            // The stamp is written after the base data, and DeserializeObjectInfo reads it at the
            // same point. Changing the version here without the matching ReadVersion call breaks
            // loading.
            archive.WriteVersion( 2, 0, 0, 7 );
        }

        [Description( "Deserializes the object info part for the element." )]
        protected override void DeserializeObjectInfo( StructuredDeserializationArchive archive )
        {
            base.DeserializeObjectInfo( archive );
            archive.ReadVersion( 2, 0, 0, 7 );
        }

				#endregion

				#region Rednering

				protected override void DrawShape( IRenderEngine engine )
        {
            base.DrawShape( engine );
            // The base drawing always runs first. The vector symbol is drawn on top only when no
            // image has been assigned, so an image fully replaces it.
            if( ElePicture.Image == null ) DrawSymbol( engine );
        }

        void DrawSymbol( IRenderEngine engine )
        {
            Point2D topleft = new Point2D( BoundingRectangle.Left, BoundingRectangle.Top );
            MeasurementUnit w = BoundingRectangle.Width;
            MeasurementUnit h = BoundingRectangle.Height;

            // Any DirectionLR value other than LeftToRight takes the mirrored path.
            if( DirectionLR == eDirectionLR.LeftToRight ) DrawSymbolLR( engine, topleft, w, h );
            else DrawSymbolRL( engine, topleft, w, h );
        }

        private void DrawSymbolRL( IRenderEngine engine, Point2D topleft, MeasurementUnit w, MeasurementUnit h )
        {
            // Anchoring at the right edge and negating w makes every "p1.X + k * w" below step
            // leftward. This mirrors the left-to-right shape without changing its fractions. For
            // example, with a 1 inch width, p6.X ends up 0.103 inch left of the right edge.
            Point2D p1 = new Point2D( BoundingRectangle.Right, BoundingRectangle.Top ); w = -w;
            Point2D p2 = new Point2D(), p3 = new Point2D(), p4 = new Point2D();
            Point2D p5 = new Point2D(), p6 = new Point2D(), p7 = new Point2D();
            Point2D p8 = new Point2D(), p9 = new Point2D(), p10 = new Point2D();
            Point2D p11 = new Point2D();
            p2.X = p1.X; p2.Y = p1.Y;
            p3.X = p1.X + w; p3.Y = p1.Y;
            // The band's far end drops to 0.129 of the height, while its near end at p5 drops only
            // to 0.065, so the band slopes. With the default 1.5 inch height, these are 0.1935 and
            // 0.0975 inch below the top.
            p4.X = p1.X + w; p4.Y = p1.Y + 0.129 * h;
            p5.X = p1.X; p5.Y = p1.Y + 0.065 * h;
            // The body outline starts at the band's near-end depth. Its X fractions pair up
            // symmetrically about the centre (0.103 with 0.897, and 0.31 with 0.69), so the body
            // itself is symmetric and only the band is mirrored.
            p6.X = p1.X + 0.103 * w; p6.Y = p1.Y + 0.065 * h;
            p7.X = p1.X + 0.103 * w; p7.Y = p1.Y + 0.387 * h;
            // p8 and p9 sit on the bottom edge, so the body spans from 0.31 to 0.69 of the width
            // there.
            p8.X = p1.X + 0.31 * w; p8.Y = p1.Y + h;
            p9.X = p1.X + 0.69 * w; p9.Y = p1.Y + h;
            p10.X = p1.X + 0.897 * w; p10.Y = p1.Y + 0.387 * h;
            p11.X = p1.X + 0.897 * w; p11.Y = p1.Y + 0.065 * h;
            Line l1 = new Line( p2, p3 );
            Line l2 = new Line( p3, p4 );
            Line l3 = new Line( p4, p5 );
            Line l4 = new Line( p5, p2 );
            Line l5 = new Line( p6, p7 );
            Line l6 = new Line( p7, p8 );
            Line l7 = new Line( p8, p9 );
            Line l8 = new Line( p9, p10 );
            Line l9 = new Line( p10, p11 );

            Polyspline path1 = new Polyspline();
            path1.AddToTail( l1 ); path1.AddToTail( l2 ); path1.AddToTail( l3 ); path1.AddToTail( l4 );
            // Closing the figure makes the band fillable as a quadrilateral.
            path1.CloseFigure();

            Polyspline path2 = new Polyspline();
            path2.AddToTail( l5 ); path2.AddToTail( l6 ); path2.AddToTail( l7 ); path2.AddToTail( l8 );
            // path2 is left open between p11 and p6, so its top side is not stroked.
            path2.AddToTail( l9 );

            // The body is filled and stroked before the band, so the band is painted over the
            // body's upper end.
            Rendering.FillGeometryPrimitive( engine, path2 );
            Rendering.DrawGeometryPrimitive( engine, path2 );
            Rendering.FillGeometryPrimitive( engine, path1 );
            Rendering.DrawGeometryPrimitive( engine, path1 );
        }

        private void DrawSymbolLR( IRenderEngine engine, Point2D topleft, MeasurementUnit w, MeasurementUnit h )
        {
            // Same point fractions as DrawSymbolRL, but anchored at the top-left corner with a
            // positive width, so X offsets run rightward.
            Point2D p1 = new Point2D( BoundingRectangle.Left, BoundingRectangle.Top );
            Point2D p2 = new Point2D(), p3 = new Point2D(), p4 = new Point2D();
            Point2D p5 = new Point2D(), p6 = new Point2D(), p7 = new Point2D();
            Point2D p8 = new Point2D(), p9 = new Point2D(), p10 = new Point2D();
            Point2D p11 = new Point2D();
            p2.X = p1.X; p2.Y = p1.Y;
            p3.X = p1.X + w; p3.Y = p1.Y;
            p4.X = p1.X + w; p4.Y = p1.Y + 0.129 * h;
            p5.X = p1.X; p5.Y = p1.Y + 0.065 * h;
            p6.X = p1.X + 0.103 * w; p6.Y = p1.Y + 0.065 * h;
            p7.X = p1.X + 0.103 * w; p7.Y = p1.Y + 0.387 * h;
            p8.X = p1.X + 0.31 * w; p8.Y = p1.Y + h;
            p9.X = p1.X + 0.69 * w; p9.Y = p1.Y + h;
            p10.X = p1.X + 0.897 * w; p10.Y = p1.Y + 0.387 * h;
            p11.X = p1.X + 0.897 * w; p11.Y = p1.Y + 0.065 * h;
            Line l1 = new Line( p2, p3 );
            Line l2 = new Line( p3, p4 );
            Line l3 = new Line( p4, p5 );
            Line l4 = new Line( p5, p2 );
            Line l5 = new Line( p6, p7 );
            Line l6 = new Line( p7, p8 );
            Line l7 = new Line( p8, p9 );
            Line l8 = new Line( p9, p10 );
            Line l9 = new Line( p10, p11 );

            Polyspline path1 = new Polyspline();
            path1.AddToTail( l1 ); path1.AddToTail( l2 ); path1.AddToTail( l3 ); path1.AddToTail( l4 );
            path1.CloseFigure();

            Polyspline path2 = new Polyspline();
            path2.AddToTail( l5 ); path2.AddToTail( l6 ); path2.AddToTail( l7 ); path2.AddToTail( l8 );
            path2.AddToTail( l9 );

            // The same order as the mirrored version: body first, then band on top.
            Rendering.FillGeometryPrimitive( engine, path2 );
            Rendering.DrawGeometryPrimitive( engine, path2 );
            Rendering.FillGeometryPrimitive( engine, path1 );
            Rendering.DrawGeometryPrimitive( engine, path1 );
        }

				#endregion

				#region On Events

				/// <summary>
				/// Events that are executed when the object is added to a document.
				/// </summary>
				/// <param name="document">Document.</param>
				protected override void OnAddToDiagram( Document document )
        {
            base.OnAddToDiagram( document );
            // An element still in pixels (not sized yet) gets the default size before its connection
            // points are placed.
            if( Size.GetUnitType() == MeasurementUnitType.Pixel )
            Size = new Size2D( new MeasurementUnit( 1.00, MeasurementUnitType.Inch ), new MeasurementUnit( 1.50, MeasurementUnitType.Inch ) );
            // Routing is set to manual before the connection points are placed, and this happens
            // on every addition to a diagram.
            Behavior.ConnectorRouting = ConnectorRouting.Manual;
            // Runs after the size default, because the offsets are computed from the
            // BoundingRectangle that the size produces.
            PositionConnectionPoints();
        }
				/// <summary>
				/// Events that are executed when the size and position of the object are changed.
				/// </summary>
				/// <param name="e">Flag. Event data.</param>
				protected override void OnSizePositionChanged( EventArgs e )
        {
            base.OnSizePositionChanged( e );

            // A size with no unit is given inches before the connection points are recomputed from
            // it.
            if( Size.GetUnitType() == MeasurementUnitType.NotSpecified )
            {
                Size.SetUnitType( MeasurementUnitType.Inch );
            }
            // Recomputed on every size or position change, so the offsets always scale with the
            // current bounds.
            PositionConnectionPoints();
        }

        public override void XmlProcessUnit( XmlNode node, XmlDocument doc )
        {
            // Adds nothing beyond the base unit handling.
            base.XmlProcessUnit( node, doc );
        }

				#endregion

				#region Connections

				protected override void PositionConnectionPoints()
        {
            // Nothing is positioned unless a Feed point exists, even if Tailings or Concentrate
            // points exist.
            if( ConnectionPoints.Contains( "Feed" ) )
            {
                // Block mode hands placement entirely to PositionConnectionPointsDrawAsABlock.
                if( DrawAsBlock ) PositionConnectionPointsDrawAsABlock();
                else
                {
                    // One offset object is filled in again for each point before it is assigned to
                    // that point's Offset.
                    Point2D PositionOffset = new Point2D();
                    MeasurementUnit h = BoundingRectangle.Height;
                    MeasurementUnit w = BoundingRectangle.Width;
                    // If DirectionLR is neither LeftToRight nor RightToLeft, no point is
                    // repositioned.
                    if( DirectionLR == eDirectionLR.LeftToRight )
                    {
                        if( ConnectionPoints.Contains( "Feed" ) )
                        {
                            // Feed is placed absolutely within the bounding rectangle, at 0.31 of
                            // the width and half the height. For a 1 x 1.5 inch element, this is
                            // (0.31, 0.75) inches from the rectangle's reference corner.
                            PositionOffset.X = ( BoundingRectangle.Right - BoundingRectangle.Left ) * 0.31;
                            PositionOffset.Y = h * 0.5;
                            ( (ElementPoint)ConnectionPoints[ "Feed" ] ).PositionType = ElementPointPositionType.AbsoluteToBoundingRectangle;
                            ( (ElementPoint)ConnectionPoints[ "Feed" ] ).Offset = PositionOffset;
                        }
                        if( ConnectionPoints.Contains( "Tailings" ) )
                        {
                            // Tailings uses the same magnitudes as Feed, but with X negated and a
                            // relative position type.
                            PositionOffset.X = -( BoundingRectangle.Right - BoundingRectangle.Left ) * 0.31;
                            PositionOffset.Y = h * 0.5;
                            ( (ElementPoint)ConnectionPoints[ "Tailings" ] ).PositionType = ElementPointPositionType.RelativeToBoundingRectangleAndAlignmentLine;
                            ( (ElementPoint)ConnectionPoints[ "Tailings" ] ).Offset = PositionOffset;
                        }
                        if( ConnectionPoints.Contains( "Concentrate" ) )
                        {
                            // Concentrate moves up by 0.371 of the height with no X shift. At a
                            // 1.5 inch height, this is -0.5565 inch.
                            PositionOffset.Y = -h * 0.371;
                            PositionOffset.X = w * -0.00;
                            ( (ElementPoint)ConnectionPoints[ "Concentrate" ] ).PositionType = ElementPointPositionType.RelativeToBoundingRectangleAndAlignmentLine;
                            ( (ElementPoint)ConnectionPoints[ "Concentrate" ] ).Offset = PositionOffset;
                        }
                    }
                    else if( DirectionLR == eDirectionLR.RightToLeft )
                    {
                        if( ConnectionPoints.Contains( "Feed" ) )
                        {
                            // In this direction, Feed gets a zero offset with a relative position
                            // type.
                            PositionOffset.X = -( BoundingRectangle.Right - BoundingRectangle.Left ) * 0.00;
                            PositionOffset.Y = h * 0.00;
                            ( (ElementPoint)ConnectionPoints[ "Feed" ] ).PositionType = ElementPointPositionType.RelativeToBoundingRectangleAndAlignmentLine;
                            ( (ElementPoint)ConnectionPoints[ "Feed" ] ).Offset = PositionOffset;
                        }
                        if( ConnectionPoints.Contains( "Tailings" ) )
                        {
                            // Tailings gets a zero offset, but is placed absolutely, so it sits at
                            // the rectangle's reference point itself.
                            PositionOffset.X = -( BoundingRectangle.Right - BoundingRectangle.Left ) * 0.00;
                            PositionOffset.Y = h * 0.00;
                            ( (ElementPoint)ConnectionPoints[ "Tailings" ] ).PositionType = ElementPointPositionType.AbsoluteToBoundingRectangle;
                            ( (ElementPoint)ConnectionPoints[ "Tailings" ] ).Offset = PositionOffset;
                        }
                        if( ConnectionPoints.Contains( "Concentrate" ) )
                        {
                            // Concentrate moves up two thirds of the height and right one third of
                            // the width. For a 1 x 1.5 inch element, this is X = 0.333 inch and Y
                            // = -1.0 inch.
                            PositionOffset.Y = -2.0 * h / 3.0;
                            PositionOffset.X = w * 0.33333333333333337;
                            ( (ElementPoint)ConnectionPoints[ "Concentrate" ] ).PositionType = ElementPointPositionType.RelativeToBoundingRectangleAndAlignmentLine;
                            ( (ElementPoint)ConnectionPoints[ "Concentrate" ] ).Offset = PositionOffset;
                        }
                    }
                }
            }
        }

				#endregion
    }
}
