using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Actions;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.Rendering.GdiPlus;

namespace IxdaLio.DesktopHost.Tools
{
	/// <summary>
	/// Represents an element point tool.
	/// </summary>
	[
	Description( "ElementPoint Tool class" )
	]
	public class ElementPointTool: DesktopTool
	{
		#region Constructors

		/// <summary>
		/// Default constructor.
		/// </summary>
		[
		Description( "Default constructor" )
		]
		private ElementPointTool( )
		{
			originalMousePosition = Point.Empty;
			compoundOffset        = Size2D.Empty;
			horzRulerHint         = new RulerHint( MeasurementUnit.Empty );
			vertRulerHint         = new RulerHint( MeasurementUnit.Empty );
			currentCursor         = System.Windows.Forms.Cursors.Arrow; 
			lastSnappedLocation   = Point2D.Empty;
		}

		/// <summary>
		/// Default constructor.
		/// </summary>
		[
		Description( "Constructor." )
		]
		public ElementPointTool( ElementPoint elementPoint )
		{
			originalMousePosition = Point.Empty;
			compoundOffset        = Size2D.Empty;
			horzRulerHint         = new RulerHint( MeasurementUnit.Empty );
			vertRulerHint         = new RulerHint( MeasurementUnit.Empty );
			currentCursor         = System.Windows.Forms.Cursors.Arrow; 
			lastSnappedLocation   = Point2D.Empty;
            
			if( elementPoint == null )
				throw( new ArgumentNullException( "elementPoint" ) );

			this.elementPoint = elementPoint;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Determines if the specified element is currently snapping to other points.
		/// </summary>
		/// <returns>true if the element is snapping; otherwise, false.</returns>
		public virtual bool CanSnap( )
		{
			// Holding Alt turns snapping off for this move.
			if( ( Control.ModifierKeys & Keys.Alt ) == Keys.Alt )
				return( false );

			if( ( elementPoint == null ) || ( elementPoint.Owner == null ) )
				return( false );

			if( elementPoint is RotationPoint )
				return( false );

			// Plug points on arcs and pies never snap.
			if( ( elementPoint is PlugPoint ) && ( ( elementPoint.Owner is ElementArc ) || ( elementPoint.Owner is ElementPie ) ) )
				return( false );

			return( elementPoint.Owner.CanSnap( ) );
		}

		#endregion

		#region Overridables

		/// <summary>
		/// Draws the interactive drawing onto a graphics object.
		/// </summary>
		/// <param name="graphics">A GDI+ Graphics object.</param>
		[
		Description( "Draws the interactive drawing onto a graphics object." )
		]
		public override void Draw( Graphics graphics )
		{
			if( elementPoint != null )
			{
				GraphicsState    gs    = graphics.Save( );
				MeasurementUnitType mut = MeasurementUnitType.Pixel;

				using( GdiEngine engine = new RenderToScreenEngine( graphics, mut ) )
				{
					engine.Graphics.ZoomLevel = (float)Viewer.AdjustedZoomLevel;
					Rectangle2D     pageRectangle = Viewer.Page.PageView.ViewRectangle;
					engine.Graphics.Origin = pageRectangle.Location.ToPointF( mut );
					engine.Graphics.RenderArea = pageRectangle.ToRectangleF( mut );

					// The compound offset is stored in page units and must be converted into the
					// owner's container space before the point draws itself.
					Size2D compound = CoordinateConverter.PageToContainer( elementPoint.Owner, CompoundOffset );
					elementPoint.DrawTool( engine, compound );

					// draw guides if necessary
					if ( ( horzGuide != null ) || ( vertGuide != null ) )
					{
						// The transform is cleared so guide lines are drawn in page coordinates
						// across the whole view rectangle, not inside the element's transform.
						engine.Graphics.Transform = null;
							engine.Graphics.OutlineProperties = Viewer.Page.GuideOutlineProperties;
					
						if( horzGuide != null )
						{
							if( horzGuide.Color != Color.Empty )
								engine.Graphics.OutlineProperties.Color = horzGuide.Color;

							MeasurementUnit x = Viewer.Page.WorldToPage( horzGuide.Location );
							Point2D top       = new Point2D( x, pageRectangle.Top    );
							Point2D bottom    = new Point2D( x, pageRectangle.Bottom );
							engine.Graphics.DrawLine( top.ToPointF( mut ), bottom.ToPointF( mut ) );
						}

						if( vertGuide != null )
						{
							if( vertGuide.Color != Color.Empty )
								engine.Graphics.OutlineProperties.Color = vertGuide.Color;

							MeasurementUnit y = Viewer.Page.WorldToPage( vertGuide.Location );
							Point2D left      = new Point2D( pageRectangle.Left,  y );
							Point2D right     = new Point2D( pageRectangle.Right, y );
							engine.Graphics.DrawLine( left.ToPointF( mut ), right.ToPointF( mut ) );
						}
					}

					graphics.Restore( gs );
				}
			}
		}

		/// <summary>
		/// Initializes the tool with the desktop host owner and page viewer.
		/// </summary>
		/// <param name="owner">The desktop host owner.</param>
		/// <param name="viewer">The page viewer.</param>
		[
		Description( "Initializes the tool with the desktop host owner and page viewer." )
		]
		public override void Initialize( DesktopHost owner, PageViewer viewer )
		{
			base.Initialize( owner, viewer );

			elementPoint.StartInteractiveMove( );
		}

		/// <summary>
		/// Handles the double-click event for the editor.
		/// </summary>
		/// <param name="mouse">The current mouse coordinates.</param>
		/// <param name="button">One or more of the MouseButtons values.</param>
		/// <returns>true if the event was handled; otherwise, false.</returns>
		[
		Description( "Handles the double-click event for the editor." )
		]
		public override IDesktopTool OnDoubleClick( Point mouse, MouseButtons button )
		{
			return this;
		}

		/// <summary>
		/// Called when the interactive session is finished.
		/// </summary>
		protected void OnFinishInteractiveSession( bool cancel )
		{
			ElementPoint movedPoint = elementPoint;
			if( cancel == false )
			{
				if( CompoundOffset.IsEmpty == false )
				{
					// The copy decision reads the Control key at release time, not when the drag
					// began, so pressing or letting go of Control mid-drag decides whether the
					// element is copied.
					bool copyDuringDrag = ( ( Control.ModifierKeys & Keys.Control ) == Keys.Control ) && ( elementPoint.CanCopyDuringDrag ) && ( Owner.FeatureEnabled( "Diagram", "Element", "Copy" ) );
					InteractiveOperation opType = InteractiveOperation.None;
					string operationName = "Move element point";
					string operationDescription = "Move an element point";

					if( elementPoint is ResizeHandle )
					{
						opType = InteractiveOperation.Resize;
						if ( copyDuringDrag == false )
						{
							operationName        = "Resize element";
							operationDescription = "Resize an element on the page";
						}
						else
						{
							opType = InteractiveOperation.CopyResize;
							operationName        = "Copy and Resize element";
							operationDescription = "Resize a copy of the element on the page";
						}
					}
					else if( elementPoint is ConnectionPoint )
					{
						opType               = InteractiveOperation.Other;
						operationName        = "Move element connection point";
						operationDescription = "Move an element's connection point";
					}
					else if( elementPoint is ElementPinPoint )
					{
						opType               = InteractiveOperation.Other;
						operationName        = "Move element pin point";
						operationDescription = "Move an element's pin point";
					}
					else if( elementPoint is PlugPoint )
					{
						opType = InteractiveOperation.Other;
						if( ( (PlugPoint)(elementPoint) ).Type == PlugPointType.Start )
						{
							operationName        = "Move element start point";
							operationDescription = "Move an element's start point";
						}
						else
						{
							operationName        = "Move element end point";
							operationDescription = "Move an element's end point";
						}
					}
					else if( elementPoint is RotationPoint )
					{
						opType = InteractiveOperation.Rotate;
						if ( copyDuringDrag == false )
						{
							operationName        = "Rotate element";
							operationDescription = "Rotate an element on the page around its pin point";
						}
						else
						{
							opType = InteractiveOperation.CopyRotate;
							operationName        = "Copy and Rotate element";
							operationDescription = "Rotate a new copy of the element on the page around its pin point";
						}
					}
					else if( elementPoint is ControlPoint )
					{
						opType               = InteractiveOperation.Move;
						operationName        = string.Format( "Move {0}", elementPoint.Description );
						operationDescription = string.Format( "Move an element's {0}", elementPoint.Description );
					}
					
					// Everything from here to the matching end event, including any copy, glue
					// break and move, is recorded as one undoable step. The end event is raised in
					// the finally block so a failure marks the step as failed rather than leaving
					// it open.
					ActionUtility.RaiseStartAtomicActionEvent( Owner.InstanceId, operationName, operationDescription );

					IElementContainer rootContainer = ( ( elementPoint.Owner != null ) && ( elementPoint.Owner.Container != null ) ) ? elementPoint.Owner.Container : Viewer.Page;
					// Container updates are held until EndUpdate in the finally block, so the
					// copy, move and glue changes are applied as one batch.
					rootContainer.BeginUpdate( true, false, false );

					bool successful = true;
					try
					{
						Element workElement = elementPoint.Owner;

						//
						// Perform the copy if requested
						//
						if ( copyDuringDrag )
						{
							Element newElement = null;
							if ( rootContainer is ElementContainer )
								newElement = ( rootContainer as ElementContainer ).CloneElementToContainer( workElement );
							else
								newElement = ( rootContainer as Page ).CloneElementToPage( workElement );

							//
							// Update the element point being manipulated to a point on the new element
							//
							if( elementPoint is RotationPoint )
							{
								// The copy is assumed to list its rotation points in the same
								// order as the source, so the dragged point's index in the source
								// picks the matching point on the copy. Only rotation points and
								// resize handles can be copied during a drag; any other point type
								// throws here, after the atomic action and container update have
								// started, so the finally block still closes both.
								elementPoint = newElement.RotationPoints[ workElement.RotationPoints.IndexOf( elementPoint as RotationPoint ) ];
								workElement = newElement;
							}
							else if ( elementPoint is ResizeHandle )
							{
								elementPoint = newElement.ResizeHandles[ workElement.ResizeHandles.IndexOf( elementPoint as ResizeHandle ) ];
								workElement = newElement;
							}
							else
							{
								throw new Exception( "Unhandled copy operation element point" );
							}

							//
							// Define the copied element as the selected element
							//
							PageFunctionality.SelectElements( new SimpleElementCollection( workElement ) );
						}
							
						//
						// Break glue for the element point if necessary
						//
						Viewer.BreakGluedPoint( elementPoint );

						//
						// Move the element point
						//
						IDiagramHost host = Owner;
						// The operation type is set only while the move runs and is always reset,
						// even if Move throws, so other code never sees a stale operation.
						host.CurrentInteractiveOperation = opType;
						try
						{
							Size2D offset = CoordinateConverter.PageToContainer( workElement, CompoundOffset );
							elementPoint.Move( offset );
						}
						finally
						{
							host.CurrentInteractiveOperation = InteractiveOperation.None;
						}

						//
						// Update glue
						//
						Viewer.CommitSuspectGluePoints( );
					}
					catch
					{
						successful = false;
						throw;
					}
					finally
					{
						rootContainer.EndUpdate( true, false, false );
						ActionUtility.RaiseEndAtomicActionEvent( Owner.InstanceId, !successful );
					}
				}
			}

			// These cleanup steps run on every path, including cancel and an empty offset, so the
			// tool never leaves ruler hints, suspect glue or guides behind.
			movedPoint.EndInteractiveMove( );
			Viewer.ClearSuspectGluePoints( );
			ResetRulerHints( );

			// clear interactive state after the move
			originalMousePosition = Point.Empty;
			compoundOffset        = Size2D.Empty;
			lastSnappedLocation   = Point2D.Empty;
			lastSnappedXTo        = SnappingOptions.None;
			lastSnappedYTo        = SnappingOptions.None;
			horzGuide             = null;
			vertGuide             = null;
		}

		/// <summary>
		/// Handles the key down event for the editor.
		/// </summary>
		/// <param name="keys">The key arguments.</param>
		/// <returns>true if the event was handled; otherwise, false.</returns>
		[
		Description( "Handles the key down event for the editor." )
		]
		public override IDesktopTool OnKeyDown( KeyEventArgs keys )
		{
			// Escape cancels the session with no undo step and returns null so the tool is
			// released.
			if( keys.KeyCode == Keys.Escape )
			{
				OnFinishInteractiveSession( true );
				return null;
			}
			
			if( Control.MouseButtons == MouseButtons.None )
			{
				return this;
			}

			// While the move is refused the "no" cursor is kept, so a Control key change does not
			// hide it.
			if( CurrentCursor != System.Windows.Forms.Cursors.No )
			{
				if ( ( ( Control.ModifierKeys & Keys.Control ) == Keys.Control ) && ( elementPoint.CanCopyDuringDrag ) && ( Owner.FeatureEnabled( "Diagram", "Element", "Copy" ) ) ) 
					SetCurrentCursor( elementPoint.DraggedCopyCursor );
				else
					SetCurrentCursor( elementPoint.DraggedCursor );
			}

			return this;
		}

		/// <summary>
		/// Handles the key press event for the editor.
		/// </summary>
		/// <param name="keys">The key arguments.</param>
		/// <returns>true if the event was handled; otherwise, false.</returns>
		[
		Description( "Handles the key press event for the editor." )
		]
		public override IDesktopTool OnKeyPress( KeyPressEventArgs keys )
		{
			return this;
		}

		/// <summary>
		/// Handles the key up event for the editor.
		/// </summary>
		/// <param name="keys">The key arguments.</param>
		/// <returns>true if the event was handled; otherwise, false.</returns>
		[
		Description( "Handles the key up event for the editor." )
		]
		public override IDesktopTool OnKeyUp( KeyEventArgs keys )
		{
			if( ( Control.MouseButtons != MouseButtons.None ) && ( CurrentCursor != System.Windows.Forms.Cursors.No ) )
			{
				if ( ( ( Control.ModifierKeys & Keys.Control ) == Keys.Control ) && ( elementPoint.CanCopyDuringDrag ) && ( Owner.FeatureEnabled( "Diagram", "Element", "Copy" ) ) ) 
					SetCurrentCursor( elementPoint.DraggedCopyCursor );
				else
					SetCurrentCursor( elementPoint.DraggedCursor );
			}

			return this;
		}

		/// <summary>
		/// Handles the mouse down event for the editor.
		/// </summary>
		/// <param name="mouse">The current mouse coordinates.</param>
		/// <param name="button">One or more of the MouseButtons values.</param>
		/// <returns>true if the event was handled; otherwise, false.</returns>
		[
		Description( "Handles the mouse down event for the editor." )
		]
		public override IDesktopTool OnMouseDown( Point mouse, MouseButtons button )
		{
			if( ( Viewer == null ) || ( elementPoint == null ) )
				return( null );

			// Each press starts a fresh drag measured from this position.
			SetCurrentCursor( elementPoint.ClickedCursor );

			compoundOffset = Size2D.Empty;
			originalMousePosition = mouse;

			return this;
		}

		/// <summary>
		/// Handles the mouse move event for the editor.
		/// </summary>
		/// <param name="mouse">The current mouse coordinates.</param>
		/// <param name="button">One or more of the MouseButtons values.</param>
		/// <returns>true if the event was handled; otherwise, false.</returns>
		[
		Description( "Handles the mouse move event for the editor." )
		]
		public override IDesktopTool OnMouseMove( Point mouse, MouseButtons button )
		{
			if( ( Viewer == null ) || ( elementPoint == null ) || ( button == MouseButtons.None ) )
				return( null );

			// Offsets are measured from the mouse-down position. A move event with no pixel change
			// leaves the compound offset as it was.
			Size windowsOffset = new Size( mouse.X - originalMousePosition.X, mouse.Y - originalMousePosition.Y );
			if ( windowsOffset.IsEmpty == false )
			{
				Point2D worldType = CoordinateConverter.ContainerToWorld( elementPoint.Owner, elementPoint.Location );

				// Page units are used for the pointer conversion, falling back to inches when the
				// viewer has no page.
				MeasurementUnitType mut = ( ( Viewer.Page == null ) ? MeasurementUnitType.Inch : Viewer.Page.PageUnitType ); 
				Point2D tempNewCurrentWorld = new Point2D( mouse, Viewer.DpiX, Viewer.DpiY, mut );

				if ( CanSnap( ) )
				{
					//
					// Convert world values into page
					//
					tempNewCurrentWorld = Viewer.ControlToPage( tempNewCurrentWorld );

					//
					// Determine which coordinates to perform snapping calculations
					//
					SnappingOptions snapForElementPoint = SnappingOptions.All;
					if ( elementPoint is ControlPoint )
						snapForElementPoint = Viewer.Page.SnappingPoints[ SnappingPointType.Control ];
					else if ( elementPoint is ElementPinPoint )
						snapForElementPoint = Viewer.Page.SnappingPoints[ SnappingPointType.Custom ];
					else if ( elementPoint is PlugPoint )
						snapForElementPoint = Viewer.Page.SnappingPoints[ SnappingPointType.Plug ];
					else if ( elementPoint is ConnectionPoint )
						snapForElementPoint = Viewer.Page.SnappingPoints[ SnappingPointType.Connection ];

					//
					// Determine if we should snap to the nearest element to this point
					//
					Element nearestElement = null;
					// Looking for the nearest element is only worth it when an element or
					// page-edge snap is enabled both for this point type and on the page. The
					// search distance is the strongest of those snap strengths, converted from
					// pixels to page units. The dragged element itself is excluded.
					if ( ( snapForElementPoint & Viewer.Page.SnapTo & ( SnappingOptions.PageEdge | SnappingOptions.ElementCenter | SnappingOptions.ElementBoundary | SnappingOptions.ElementVertices ) ) != SnappingOptions.None )
					{
						MeasurementUnit distance = UnitPixel.FromPixel( Viewer.Page.SnappingStrength.GetMaxStrength( snapForElementPoint & Viewer.Page.SnapTo ), MeasurementUnitType.Pixel );
						distance = Viewer.ControlToPage( distance );
						nearestElement = Viewer.GetClosestElement( tempNewCurrentWorld, distance, new SimpleElementCollection( elementPoint.Owner ) );
					}

					SnappingOptions snapXTo, snapYTo;
					Point2D newCurrent = Viewer.AdjustPointForSnapping( tempNewCurrentWorld, elementPoint.Owner, nearestElement, snapForElementPoint, out snapXTo, out snapYTo );

					//
					// ***** START CODE FOR FLICKER REDUCTION ***** 
					//

					if ( newCurrent != lastSnappedLocation )
					{
						// calculate the strength for all snappings
						MeasurementUnit newXStrength = ( snapXTo == SnappingOptions.None ) ? MeasurementUnit.Empty : UnitPixel.FromPixel( Viewer.Page.SnappingStrength[ snapXTo ], MeasurementUnitType.Pixel );
						newXStrength = Viewer.ControlToPage( newXStrength );
						MeasurementUnit newYStrength = ( snapYTo == SnappingOptions.None ) ? MeasurementUnit.Empty : UnitPixel.FromPixel( Viewer.Page.SnappingStrength[ snapYTo ], MeasurementUnitType.Pixel );
						newYStrength = Viewer.ControlToPage( newYStrength );

						MeasurementUnit lastXStrength = ( lastSnappedXTo == SnappingOptions.None ) ? MeasurementUnit.Empty : UnitPixel.FromPixel( Viewer.Page.SnappingStrength[ lastSnappedXTo ], MeasurementUnitType.Pixel );
						lastXStrength = Viewer.ControlToPage( lastXStrength );
						MeasurementUnit lastYStrength = ( lastSnappedYTo == SnappingOptions.None ) ? MeasurementUnit.Empty : UnitPixel.FromPixel( Viewer.Page.SnappingStrength[ lastSnappedYTo ], MeasurementUnitType.Pixel );
						lastYStrength = Viewer.ControlToPage( lastYStrength );

						// Determine if the candidate point is closer to the last point than the new point
						MeasurementUnit newDifferenceX = newCurrent.X - tempNewCurrentWorld.X;
						MeasurementUnit lastDifferenceX = lastSnappedLocation.X - tempNewCurrentWorld.X;
						// A candidate counts as closer when its distance to the raw pointer, less
						// its snapping strength, beats the same figure for the previous snap. A
						// stronger snap type can therefore win while lying farther away. For
						// example, a new snap 0.05 inch away with strength 0.02 scores 0.03 and
						// beats an old one 0.04 inch away with no strength, which scores 0.04.
						bool newIsXCloser = Math.Abs( newDifferenceX.Inch ) - newXStrength.Inch < Math.Abs( lastDifferenceX.Inch ) - lastXStrength.Inch;

						// Determine if the candidate point is closer to the last point than the new point
						MeasurementUnit newDifferenceY = newCurrent.Y - tempNewCurrentWorld.Y;
						MeasurementUnit lastDifferenceY = lastSnappedLocation.Y - tempNewCurrentWorld.Y;
						bool newIsYCloser = Math.Abs( newDifferenceY.Inch ) - newYStrength.Inch < Math.Abs( lastDifferenceY.Inch ) - lastYStrength.Inch;

						// snap x to the same thing for strong snapping
						if ( ( ( ( snapXTo == snapYTo ) && ( ( snapYTo == SnappingOptions.ElementCenter ) || ( snapYTo == SnappingOptions.ElementVertices ) || ( snapYTo == SnappingOptions.ElementBoundary ) ) ) ) )
						{
							if ( newIsXCloser || newIsYCloser )
							{
								// dont use the new point as it may have been snapped only to one of x or y
							}
							else
							{
								// use old point (could be that the element was closer)
								newCurrent = lastSnappedLocation;
								snapXTo = lastSnappedXTo;
								snapYTo = lastSnappedYTo;
							}
						}
						// otherwise use last horiz/vert snapping
						else
						{
							if ( ( lastSnappedXTo == lastSnappedYTo ) && ( ( lastSnappedXTo == SnappingOptions.ElementCenter ) || ( lastSnappedXTo == SnappingOptions.ElementVertices ) || ( lastSnappedXTo == SnappingOptions.ElementBoundary ) ) )
							{
								if ( newIsXCloser || newIsYCloser )
								{
									// dont use the new point as it may have been snapped only to one of x or y
								}
								else
								{
									// use old point (could be that the element was closer)
									newCurrent = lastSnappedLocation;
									snapXTo = lastSnappedXTo;
									snapYTo = lastSnappedYTo;
								}
							}
							else
							{
								// Otherwise each axis keeps its previous snap unless the new one
								// scores closer. This stops the point jumping back and forth
								// between two nearby targets of similar distance while the mouse
								// moves.
								if ( ( lastSnappedXTo != SnappingOptions.None ) && ( newIsXCloser == false ) )
								{
									newCurrent.X = lastSnappedLocation.X;
									snapXTo = lastSnappedXTo;
								}

								if ( ( lastSnappedYTo != SnappingOptions.None ) && ( newIsYCloser == false ) )
								{
									newCurrent.Y = lastSnappedLocation.Y;
									snapYTo = lastSnappedYTo;
								}
							}
						}
					}
					
					//
					// ***** END CODE FOR FLICKER REDUCTION ***** 
					//

					// save the last best point
					lastSnappedLocation = newCurrent;
					lastSnappedXTo = snapXTo;
					lastSnappedYTo = snapYTo;


					// Update horizontal guide
					horzGuide = null;
					if( lastSnappedXTo == SnappingOptions.StaticGuides )
					{
						MeasurementUnit world = Viewer.Page.PageToWorld( lastSnappedLocation.X );
						Guide hGuide = Viewer.Page.HorizontalGuides[ world ];
						// Guides that are always visible are already drawn by the page, so only
						// hidden guides are kept for drawing during the drag.
						if( ( hGuide != null ) && ( hGuide.AlwaysVisible == false ) )
							horzGuide = hGuide;
					}
					else if( lastSnappedXTo == SnappingOptions.DynamicGuides )
					{
						MeasurementUnit world = Viewer.Page.PageToWorld( lastSnappedLocation.X );
						Guide hGuide = Viewer.Page.HorizontalDynamicGuides[ world ];
						if( ( hGuide != null ) && ( hGuide.AlwaysVisible == false ) )
							horzGuide = hGuide;
					}

					// Update vertical guide
					vertGuide = null;
					if( lastSnappedYTo == SnappingOptions.StaticGuides )
					{
						MeasurementUnit world = Viewer.Page.PageToWorld( lastSnappedLocation.Y );
						Guide vGuide = Viewer.Page.VerticalGuides[ world ];
						if( ( vGuide != null ) && ( vGuide.AlwaysVisible == false ) )
							vertGuide = vGuide;
					}
					else if( lastSnappedYTo == SnappingOptions.DynamicGuides )
					{
						MeasurementUnit world = Viewer.Page.PageToWorld( lastSnappedLocation.Y );
						Guide vGuide = Viewer.Page.VerticalDynamicGuides[ world ];
						if( ( vGuide != null ) && ( vGuide.AlwaysVisible == false ) )
							vertGuide = vGuide;
					}

					//
					// Convert page values to world
					//
					tempNewCurrentWorld = CoordinateConverter.PageToWorld( elementPoint.Owner, newCurrent );
				}
				else
				{
					tempNewCurrentWorld = Viewer.ControlToWorld( tempNewCurrentWorld );
				}

				// calculate world offset
				Size2D componentOffset = new Size2D( tempNewCurrentWorld.X - worldType.X, tempNewCurrentWorld.Y - worldType.Y );

				// calculate world offset and update compound offset
				if ( componentOffset.IsEmpty == false )
				{
					//
					// Convert world offset into container
					//
					componentOffset = CoordinateConverter.WorldToContainer( elementPoint.Owner, componentOffset );

					// will the element point allow the move?
					if( elementPoint.CanMove( ref componentOffset, true ) )
					{
						// update compound offset
						compoundOffset = CoordinateConverter.ContainerToPage( elementPoint.Owner, componentOffset );

						if ( ( ( Control.ModifierKeys & Keys.Control ) == Keys.Control ) && ( elementPoint.CanCopyDuringDrag ) && ( Owner.FeatureEnabled( "Diagram", "Element", "Copy" ) ) )
							SetCurrentCursor( elementPoint.DraggedCopyCursor );
						else
							SetCurrentCursor( elementPoint.DraggedCursor );
					}
					else
					{
						SetCurrentCursor( System.Windows.Forms.Cursors.No );
					}
				}
				else
				{
					compoundOffset = Size2D.Empty;
				}

				// Only connection and plug points can glue, so only they refresh the suspect glue
				// points while dragging.
				if ( ( elementPoint is ConnectionPoint ) || ( elementPoint is PlugPoint ) )
					Viewer.UpdateSuspectGluePoints( elementPoint, compoundOffset );

				UpdateRulerHints( );
			}

			return this;
		}

		/// <summary>
		/// Handles the mouse up event for the editor.
		/// </summary>
		/// <param name="mouse">The current mouse coordinates.</param>
		/// <param name="button">One or more of the MouseButtons values.</param>
		/// <returns>true if the event was handled; otherwise, false.</returns>
		[
		Description( "Handles the mouse up event for the editor." )
		]
		public override IDesktopTool OnMouseUp( Point mouse, MouseButtons button )
		{
			// do final move
			OnMouseMove( mouse, button);

			// finish interactive session if power button was released last
			OnFinishInteractiveSession( CompoundOffset.IsEmpty );

			return null;
		}

		/// <summary>
		/// Handles the mouse wheel event for the editor.
		/// </summary>
		/// <param name="mouse">The current mouse coordinates.</param>
		/// <param name="delta">Indicates how often the mouse wheel has been moved.</param>
		/// <returns>true if the event was handled; otherwise, false.</returns>
		[
		Description( "Handles the mouse wheel event for the editor." )
		]
		public override IDesktopTool OnMouseWheel( Point mouse, int delta )
		{
			return this;
		}

		/// <summary>
		/// Resets the mouse cursor to a predefined value.
		/// </summary>
		protected virtual void ResetCurrentCursor( )
		{
			SetCurrentCursor( System.Windows.Forms.Cursors.Arrow );
		}

		/// <summary>
		/// Reset the ruler hints to indicate that the element point is moving.
		/// </summary>
		protected void ResetRulerHints( )
		{
			bool redraw = false;
			// The old hint position is captured before removal so that area of the ruler can be
			// repainted.
			Point2D hint = new Point2D( horzRulerHint.Location, vertRulerHint.Location );

			if( Viewer.Page.HorizontalRuler.RulerHints.Contains( horzRulerHint ) )
			{
				Viewer.Page.HorizontalRuler.RulerHints.Remove( horzRulerHint );
				redraw = true;
			}

			if( Viewer.Page.VerticalRuler.RulerHints.Contains( vertRulerHint ) )
			{
				Viewer.Page.VerticalRuler.RulerHints.Remove( vertRulerHint );
				redraw = true;
			}

			if( redraw )
				Viewer.RedrawRulerHintArea( hint, false );
		}

		/// <summary>
		/// Revokes the tool from the page viewer prematurely.
		/// </summary>
		[
		Description( "Revokes the tool from the page viewer prematurely." )
		]
		public override void Revoke( bool cancel )
		{
			OnFinishInteractiveSession( cancel );
		}

		/// <summary>
		/// Sets the current mouse cursor to a new value.
		/// </summary>
		/// <param name="cursor">A Cursors value.</param>
		/// <exception cref="ArgumentNullException">The cursor argument is null.</exception>
		protected void SetCurrentCursor( Cursor cursor )
		{
			if( cursor == null )
				throw( new ArgumentNullException( "cursor" ) );

			currentCursor = cursor;
			if( Viewer != null )
				Viewer.Cursor = cursor;
		}

		/// <summary>
		/// Updates the ruler hints to indicate that the element point is moving.
		/// </summary>
		protected void UpdateRulerHints( )
		{
			if( elementPoint.Owner == null )
			{
				ResetRulerHints( );
				return;
			}

			// Both the old and the new hint positions are repainted, so the previous mark is
			// erased.
			Point2D hint = new Point2D( horzRulerHint.Location, vertRulerHint.Location );
			Point2D point2D = CoordinateConverter.ContainerToPage( elementPoint.Owner, elementPoint.Location );
			point2D.Offset( (Point2D)CompoundOffset );

			horzRulerHint.Location = point2D.X;
			vertRulerHint.Location = point2D.Y;

			if( Viewer.Page.HorizontalRuler.RulerHints.Contains( horzRulerHint ) == false )
				Viewer.Page.HorizontalRuler.RulerHints.Add( horzRulerHint );

			if( Viewer.Page.VerticalRuler.RulerHints.Contains( vertRulerHint ) == false )
				Viewer.Page.VerticalRuler.RulerHints.Add( vertRulerHint );

			Viewer.RedrawRulerHintArea( hint, false );
			Viewer.RedrawRulerHintArea( point2D, false );
		}

		#endregion

		#region Properties

		/// <summary>
		/// The bounding Rectangle for the tool's interactive drawing region.
		/// </summary>
		[
		Description( "The bounding Rectangle for the tool's interactive drawing region." )
		]
		public override Rectangle BoundingRectangle
		{
			get
			{
				if( elementPoint == null )
					return( Rectangle.Empty );

				Rectangle2D rect = elementPoint.Owner.GetRenderArea( typeof( ElementPoint ) );
				rect = CoordinateConverter.ContainerToPage( elementPoint.Owner, (IGeometryPrimitive)rect ).Bounds;

				Size2D compoundOffsetInContainer = CoordinateConverter.PageToContainer( elementPoint.Owner, CompoundOffset );
				rect = elementPoint.GetToolBoundingRectangle( rect, compoundOffsetInContainer );
				if( rect.IsEmpty == true )
					return( Rectangle.Empty );

				RectangleF rectF = Viewer.PageToControl( rect ).ToRectangleF( Viewer.DpiX, Viewer.DpiY );
				Rectangle r = Rectangle.FromLTRB( (int)Math.Floor( rectF.Left ),
													(int)Math.Floor( rectF.Top ),
													(int)Math.Ceiling( rectF.Right ),
													(int)Math.Ceiling( rectF.Bottom ) );

				// The rectangle is grown by one pixel, or by the zoom factor rounded up when zoom
				// is over 100. For example, 250 percent gives 3 pixels, so rounding in the scaled
				// outline does not leave stale pixels.
				int inflater = 1;
				if ( Viewer.Page.ZoomLevel.Value > 100.0 )
					inflater = (int)( Math.Ceiling( Viewer.Page.ZoomLevel.Value / 100.0 ) );
				r.Inflate( inflater, inflater );

				Rectangle clientArea = Viewer.ClientRectangle;
				// A visible guide spans the full client area, so the invalidated rectangle is
				// stretched to cover it along the guide's direction.
				if ( horzGuide != null )
				{
					if( r.Top > clientArea.Top )
					{
						r.Height += r.Top - clientArea.Top;
						r.Y = clientArea.Y;
					}

					if( r.Bottom < clientArea.Bottom )
						r.Height += clientArea.Bottom - r.Bottom;
				}
				if( vertGuide != null )
				{
					if( r.Left > clientArea.Left )
					{
						r.Width += r.Left - clientArea.Left;
						r.X = clientArea.X;
					}

					if( r.Right < clientArea.Right )
						r.Width += clientArea.Right - r.Right;
				}

				return( r );
			}
		}

		/// <summary>
		/// A Size2D offset to apply to any page coordinates.
		/// </summary>
		protected Size2D CompoundOffset
		{
			get
			{
				return( compoundOffset );
			}
		}

		/// <summary>
		/// The current cursor shape for the tool.
		/// </summary>
		[
		Description( "The current cursor shape for the tool." ),
		Browsable( false )
		]
		public override Cursor CurrentCursor
		{
			get
			{
				return( currentCursor );
			}
		}

		/// <summary>
		/// The notification flags for the tool.
		/// </summary>
		[
		Description( "The notification flags for the tool." )
		]
		public override DesktopNotificationFlags NotificationFlags
		{
			get
			{
				return( DesktopNotificationFlags.NotifyElement | DesktopNotificationFlags.NotifyElementPoint | DesktopNotificationFlags.NotifyPage );
			}
		}

		/// <summary>
		/// The flag to indicate that the system should provide a button menu item to select this tool.
		/// </summary>
		[
		Description( "The flag to indicate that the system should provide a button menu item to select this tool." )
		]
		public override bool ProvideToolSelection
		{
			get
			{
				return( false );
			}
		}
		
		/// <summary>
		/// The virtual point flags for the tool.
		/// </summary>
		[
		Description( "The virtual point flags for the tool." )
		]
		public override DesktopVirtualPointFlags VirtualPointFlags
		{
			get
			{
				return( DesktopVirtualPointFlags.NoVirtualPoints );
			}
		}
		#endregion

		#region Object Data

		private Size2D compoundOffset;
		private Cursor currentCursor;
		private ElementPoint elementPoint;
		private Guide horzGuide;
		private RulerHint horzRulerHint;
		private Point2D lastSnappedLocation;
		private SnappingOptions lastSnappedXTo;
		private SnappingOptions lastSnappedYTo;
		private Point originalMousePosition;
		private Guide vertGuide;
		private RulerHint vertRulerHint;

		#endregion
	}
}
