/*
 * Draws a flag element that marks where a process stream continues from another page, and keeps
 * the stream and flag numbers that tie it to that stream and to a matching next-page flag.
 * Connecting its single output point to a process stream records that stream and its ID;
 * disconnecting clears them, and ProcessStreamRemoved shifts the stored numbers when another
 * stream is deleted. A yellow tag control point sits at the bounding centre plus a stored offset,
 * and that spot is worked out again when the element is added, moved or resized, or dragged by the
 * user. SerializeObjectInfo and DeserializeObjectInfo must write and read the fields in the same
 * order. Double-clicking searches the document's pages for the linked next-page flag and selects
 * it.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;

using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Design;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.CycadDOM.Library;
using IxdaLio.Serialization;

namespace DorvoTec
{
	/// <summary>
	/// Summary description for StreamFlag.
	/// </summary>
	[CustomElementType("StreamFlagPrev", "Jordan", "Steady State", "Dynamic", "Common")]
	[TypeConverter(typeof(CycadElementTypeConverter))]
	[Description("IStreamFlagPrevPage")]
	[CycadElement("Stream Flag")]
	public class StreamFlagPrevPage : Custom2DElement, IStreamFlagPrevPage
	{
		#region Members
		private bool isConnected;
		/// <summary>
		/// The single output connection point, added in OnAddToDiagram only when the element has
		/// none yet, so adding the element again does not duplicate it.
		/// </summary>
		private ConnectionPoint output1 = new ConnectionPoint(ConnectionPointType.Output, ElementPointPositionType.Custom5);
		/// <summary>
		/// The stream attached through the plug point: set in OnConnectedToPlugPoint and cleared on
		/// disconnect. Whether it is null decides IsConnected and the ConnectedStream getter, and
		/// its tag is printed in the lower left cell.
		/// </summary>
		private ProcessStream connectedProcessStream;
		private ProcessStream linkedProcessStream;

		/// <summary>
		/// OnDoubleClick does not read this field; it checks whether the other flag's LinkedFlag
		/// points back at this element.
		/// </summary>
		private IStreamFlagNextPage linkedFlag;

		/// <summary>
		/// In these numbers -1 means none; linkedStream and connectedStream are shifted down by
		/// ProcessStreamRemoved.
		/// </summary>
		private int linkedStream = -1;
		private int linkedFlagID = -1;
		private int connectedStream = -1;
		/// <summary>
		/// A zero-based page index, used to index Document.Pages and drawn as the index plus one.
		/// </summary>
		private int continuedFromPage = -1;				
		private int streamFlagPrevID = -1;
		private string streamFlagTag = "";
		private string continuedFromDrawing = "";
		private string prevPage = "";
		/// <summary>
		/// Created once in BuildControlPoints and reused, so the reference comparisons in the point
		/// callbacks keep matching after the control points are rebuilt.
		/// </summary>
		private ControlPoint pTagControlPoint;
		/// <summary>
		/// Starts at (0.5, 0.5) inch until OnAddToDiagram or OnSizePositionChanged places it from
		/// the centre.
		/// </summary>
		private Point2D pTagControlPointLocation = new Point2D(0.5, 0.5, MeasurementUnitType.Inch);
		/// <summary>
		/// Distance of the tag from the bounding centre. Point2D is a value type, so an unset
		/// offset is the default point, and OnAddToDiagram reads that as a tag not yet placed.
		/// </summary>
		private Point2D pTagControlPointOffset;
		/// <summary>
		/// True only while the Disconnect setter raises its events.
		/// </summary>
		private bool disconnecting = false;
		#endregion

		#region Constructor
		/// <summary>
		/// Sets a 0.5 point outline weight for new flags.
		/// </summary>
		public StreamFlagPrevPage()
		{
			MeasurementUnit w = new MeasurementUnit(0.5, MeasurementUnitType.Point);
			Style.OutlineProperties.Weight = new LineWeight(w);
		}
		#endregion

		#region Serialization
		[Description("Constructor.")]
		protected StreamFlagPrevPage(StructuredDeserializationArchive archive) : base(archive)
		{ }

		/// <summary>
		/// Writes only numbers, flags and strings, never the stream or flag objects;
		/// DeserializeObjectInfo reads them back in exactly this order.
		/// </summary>
		[Description("Serializes the object info part for the element.")]
		protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
		{
			base.SerializeObjectInfo(archive);

			archive.WriteVersion(2, 0, 0, 2);
			archive.Write(linkedStream);
			archive.Write(linkedFlagID);
			archive.Write(connectedStream);
			archive.Write(streamFlagPrevID);
			archive.Write(continuedFromPage);
			archive.Write(isConnected);
			archive.Write(continuedFromDrawing);
			archive.Write(streamFlagTag);
			archive.Write(prevPage);
			DomSerializationHelper.WritePoint2D(archive, pTagControlPointLocation);
		}

		[Description("Deserializes the object info part for the element.")]
		protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
		{
			base.DeserializeObjectInfo(archive);

			int minorMinorVersion;

			// The version read back decides whether the older layout with three stored objects
			// must be consumed.
			minorMinorVersion = archive.ReadVersion(2, 0, 0, 2);

			linkedStream = archive.ReadInt32();
			linkedFlagID = archive.ReadInt32();
			connectedStream = archive.ReadInt32();
			streamFlagPrevID = archive.ReadInt32();
			continuedFromPage = archive.ReadInt32();
			isConnected = archive.ReadBoolean();
			continuedFromDrawing = archive.ReadString();

			if (minorMinorVersion < DottedVersion.BuildVersion(1, 0, 0, 1))
			{
				linkedProcessStream = archive.ReadObject() as ProcessStream;
				connectedProcessStream = archive.ReadObject() as ProcessStream;
				linkedFlag = archive.ReadObject() as IStreamFlagNextPage;
			}

			streamFlagTag = archive.ReadString();
			prevPage = archive.ReadString();
			pTagControlPointLocation = DomSerializationHelper.ReadPoint2D(archive);
			// The tag's offset is not written: it is taken back from the place read, from the
			// centre OnSizePositionChanged places the tag from.
			pTagControlPointOffset = new Point2D(pTagControlPointLocation - BoundingRectangle.Center);
		}
		#endregion

		#region Other
		/// <summary>
		/// Text editing is left out here and also refused by CanEditText.
		/// </summary>
		public override ElementCapabilities Capabilities
		{
			get { return ElementCapabilities.Mirror | ElementCapabilities.Resize | ElementCapabilities.Flip | ElementCapabilities.Copy | ElementCapabilities.Delete | ElementCapabilities.Help | ElementCapabilities.Rotation | ElementCapabilities.Move; }
		}
		#endregion

		#region Properties
		/// <summary>
		/// Visible, Style, Size, Opacity and PinPoint re-expose the base members with designer
		/// attributes. Each setter changes the value only when it differs, and wraps the change in
		/// changing and changed events with a redraw.
		/// </summary>
		[CycadElement]
		[Description("Visibility"),
		Category("Appearance"),
		Hookable(true),
		Recordable(true),
		InvalidateOnChanged(true)]
		[MergableProperty(false)]
		public new bool Visible
		{
			get
			{
				return base.Visible;
			}

			set
			{
				if (base.Visible != value)
				{
					RaisePropertyChangingEvent("Visible", false);
					base.Visible = value;
					this.Invalidate();
					RaisePropertyChangedEvent("Visible", false);
				}
			}
		}

		[CycadElement]
		[Description("Style"),
		Category("Appearance")]
		public new Style Style
		{
			get
			{
				return base.Style;
			}

			set
			{
				if (Style != value)
				{
					RaisePropertyChangingEvent("Style", true);
					base.Style = value;
					this.Invalidate();
					RaisePropertyChangedEvent("Style", true);
				}
			}
		}

		[CycadElement]
		[Description("Set the layer to which this drawing element belongs."),
		Category("Appearance")]
		public new ElementLayerCollection Layers
		{
			get { return base.Layers; }
		}

		[CycadElement]
		[Description("Size"),
		Category("Appearance")]
		public new Size2D Size
		{
			get
			{
				return base.Size;
			}

			set
			{
				if (base.Size != value)
				{
					RaisePropertyChangingEvent("Size", false);
					base.Size = value;
					this.Invalidate();
					RaisePropertyChangedEvent("Size", false);
				}
			}
		}

		[CycadElement]
		[Description("Opacity"),
		Category("Appearance")]
		public new float Opacity
		{
			get
			{
				return base.Opacity;
			}

			set
			{
				if (base.Opacity != value)
				{
					RaisePropertyChangingEvent("Opacity", false);
					base.Opacity = value;
					this.Invalidate();
					RaisePropertyChangedEvent("Opacity", false);
				}
			}
		}

		[CycadElement]
		[Description("Pinpoint"),
		Category("Appearance")]
		public new ElementPinPoint PinPoint
		{
			get
			{
				return base.PinPoint;
			}

			set
			{
				if (base.PinPoint != value)
				{
					RaisePropertyChangingEvent("Pinpoint", false);
					base.PinPoint = value;
					this.Invalidate();
					RaisePropertyChangedEvent("Pinpoint", false);
				}
			}
		}

		[Browsable(false)]
		public override string FriendlyTypeName
		{
			get
			{
				return "StreamFlag PrevPage";
			}
		}

		/// <summary>
		/// Always empty: the setter throws away the value given and stores an empty string in the
		/// base.
		/// </summary>
		public override string Text
		{
			get
			{
				return "";
			}
			set
			{
				base.Text = "";
			}
		}

		[Browsable(false)]
		public override string Description
		{
			get
			{
				return "StreamFlag PagePrev";
			}
		}

		/// <summary>
		/// Drawn in the right three quarters of the flag by DrawText.
		/// </summary>
		[CycadElement]
		[Description("Gets or sets the StreamFlag Tag value.")]
		[Category("Properties")]
		[Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
		public string StreamFlagTag
		{
			get
			{
				return streamFlagTag;
			}
			set
			{
				if (streamFlagTag != value)
				{
					RaisePropertyChangingEvent("StreamFlagTag", false);
					streamFlagTag = value;
					RaisePropertyChangedEvent("StreamFlagTag", false);
					Invalidate();
				}
			}
		}

		[CycadElement]
		[Description("Gets or sets the StreamFlag Description value.")]
		[Category("Properties")]
		public string PrevPage
		{
			get { return prevPage; }
			set
			{
				if (prevPage != value)
				{
					RaisePropertyChangingEvent("prevPage", false);
					prevPage = value;
					RaisePropertyChangedEvent("prevPage", false);
					Invalidate();
				}
			}
		}

		[CycadElement]
		[Description("Gets or sets the StreamFlag Tag value.")]
		[Category("Stream Continuation Flag Properties")]
		[ReadOnly(true)]
		public bool IsConnected
		{
			// Worked out from the attached stream, not from the serialized isConnected field.
			get
			{
				if (connectedProcessStream != null)
					return true;
				else
					return false;
			}
		}

		/// <summary>
		/// Acts as a one-shot signal. Setting true raises the changing and changed events and then
		/// resets the field, so the getter reads false again afterwards. Setting false while it is
		/// already false does nothing.
		/// </summary>
		public bool Disconnect
		{
			get	{ return disconnecting; }
			set
			{
				if(disconnecting != value)
				{
					RaisePropertyChangingEvent("StreamFlagPrevDisconnecting", true);
					disconnecting = value;
					RaisePropertyChangedEvent("StreamFlagPrevDisconnecting", true);
					disconnecting = false;
				}
			}
		}

		[CycadElement]
		[Description("Gets or sets the StreamFlag Tag value.")]
		[Category("Stream Continuation Flag Properties")]
		public string ContinuedFromDrawing
		{
			get { return continuedFromDrawing; }
			set
			{
				if (continuedFromDrawing != value)
				{
					RaisePropertyChangingEvent("Continued", true);
					continuedFromDrawing = value;
					Invalidate();
					RaisePropertyChangedEvent("Continued", true);
				}
			}
		}

		public IStreamFlagNextPage LinkedFlag
		{
			get { return linkedFlag; }
			set { linkedFlag = value; }
		}

		[CycadElement]
		[Description("The ProcessStreamID that is connected to this flag.")]
		[Category("Stream Continuation Flag Properties")]
		[ReadOnly(true)]
		public int ConnectedStream
		{
			get
			{
				if (connectedProcessStream != null)
					return connectedProcessStream.ProcessStreamID;
				else
					return -1;
			}
			set
			{
				if (connectedStream != value)
				{
					RaisePropertyChangingEvent("ConnectedStream", true);
					connectedStream = value;
					RaisePropertyChangedEvent("ConnectedStream", true);
				}
			}
		}

		public ProcessStream LinkedProcessStream
		{
			get { return linkedProcessStream; }
			set { linkedProcessStream = value; }
		}

		/// <summary>
		/// Raises its events on every set, even when the same stream is assigned again.
		/// </summary>
		public ProcessStream ConnectedProcessStream
		{
			get { return connectedProcessStream; }
			set
			{
				RaisePropertyChangingEvent("ConnectedStreamChanged");
				connectedProcessStream = value;
				RaisePropertyChangedEvent("ConnectedStreamChanged");
			}
		}

		[CycadElement]
		[Description("The ProcessStreamID of the linked Stream.")]
		[Category("Stream Continuation Flag Properties")]
		public int LinkedStream
		{
			get	{ return linkedStream; }

			set
			{
				if (linkedStream != value)
				{
					RaisePropertyChangingEvent("LinkedStreamChanged");
					linkedStream = value;
					RaisePropertyChangedEvent("LinkedStreamChanged");
				}
			}
		}

		[CycadElement]
		[Description("Gets or sets the ContinuedFromPage value.")]
		[Category("Stream Continuation Flag Properties")]
		[ReadOnly(true)]
		public int ContinuedFromPage
		{
			get	{ return continuedFromPage; }

			set
			{
				if (continuedFromPage != value)
				{
					RaisePropertyChangingEvent("ContinuedFromPage");
					continuedFromPage = value;
					RaisePropertyChangedEvent("ContinuedFromPage");
				}
			}
		}

		[CycadElement]
		[Description("FlagID of the flag that this flag is linked to.")]
		[Category("Stream Continuation Flag Properties")]
		[ReadOnly(true)]
		public int LinkedFlagID
		{
			get	{ return linkedFlagID; }

			set
			{
				if (linkedFlagID != value)
				{
					RaisePropertyChangingEvent("linkedFlagID");
					linkedFlagID = value;
					RaisePropertyChangedEvent("linkedFlagID");
				}
			}
		}

		[CycadElement]
		[Description("ID the the currect Flag.")]
		[Category("Stream Continuation Flag Properties")]
		[ReadOnly(true)]
		public int StreamFlagPrevID
		{
			get { return streamFlagPrevID; }

			set
			{
				if (streamFlagPrevID != value)
				{
					RaisePropertyChangingEvent("StreamFlagPrevID");
					streamFlagPrevID = value;
					RaisePropertyChangedEvent("StreamFlagPrevID");
				}
			}
		}

		/// <summary>
		/// Setting this raises size-position events, but it does not change the offset.
		/// MoveElementPointCallback updates the offset first, so a later placement from the centre
		/// lands on the same spot.
		/// </summary>
		[ReadOnly(true)]
		[Description("Position of the TagControlPoint"),
		Category("Process Unit")]
		public Point2D EquipmentTagControlPoint
		{
			get
			{
				return pTagControlPointLocation;
			}
			set
			{
				Point2D newLocation = value;

				if (pTagControlPointLocation != newLocation)
				{
					RaisePropertyChangingEvent("pTagControlPoint");
					RaiseSizePositionChangingEvent();
					pTagControlPointLocation = newLocation;
					RaiseSizePositionChangedEvent();
					RaisePropertyChangedEvent("pTagControlPoint");
				}
			}
		}
		#endregion

		#region Overrides
		/// <summary>
		/// The tag point is yellow and uses position type Custom12; its location comes from
		/// GetElementPointLocationCallback.
		/// </summary>
		protected override ControlPointCollection BuildControlPoints()
		{
			ControlPointCollection controlPoints = base.BuildControlPoints();

			if (pTagControlPoint == null)
			{
				pTagControlPoint = new ControlPoint(ElementPointPositionType.Custom12, Point2DExtended.Empty);
				pTagControlPoint.FillColor = Color.Yellow;
			}
			controlPoints.Add(pTagControlPoint);

			return controlPoints;
		}

		public override bool GetElementPointCallbackSupported(ElementPoint elementPoint)
		{
			if (elementPoint == pTagControlPoint)
				return true;

			return base.GetElementPointCallbackSupported(elementPoint);
		}

		/// <summary>
		/// Only the tag point is answered from the stored location; any other point goes to the
		/// base.
		/// </summary>
		public override Point2D GetElementPointLocationCallback(ElementPoint elementPoint)
		{
			if (elementPoint == pTagControlPoint)
			{
				return pTagControlPointLocation;
			}

			return base.GetElementPointLocationCallback(elementPoint);
		}

		/// <summary>
		/// Allows every point to move and never adjusts the requested offset.
		/// </summary>
		public override bool CanMoveElementPointCallback(ElementPoint elementPoint, ref Size2D offset, bool allowAdjustingOffset)
		{
			return true;
		}

		/// <summary>
		/// The new offset is kept relative to the centre. For example, with the centre at (2, 1)
		/// and the tag at (2, 1.45), a drag of (0.5, 0.1) gives location (2.5, 1.55) and offset
		/// (0.5, 0.55).
		/// </summary>
		public override void MoveElementPointCallback(ElementPoint elementPoint, Size2D offset)
		{
			if (elementPoint == pTagControlPoint)
			{
				Point2D location = EquipmentTagControlPoint;

				location.Offset(offset);
				pTagControlPointOffset.X = location.X - BoundingRectangle.Center.X;
				pTagControlPointOffset.Y = location.Y - BoundingRectangle.Center.Y;
				EquipmentTagControlPoint = location;
			} 
		}

		/// <summary>
		/// Ensures the output point exists, then places the tag from the centre.
		/// </summary>
		protected override void OnAddToDiagram(Document document)
		{
			base.OnAddToDiagram(document);

			if (ConnectionPoints.Count == 0)
			{
				ConnectionPoints.Add(output1);
			}

			Point2D newLocation = BoundingRectangle.Center;
			// Drops a tag not yet placed below the centre by three quarters of the height; for a
			// 0.6 inch tall flag that is 0.45 inch. A placed tag keeps its offset.
			if (pTagControlPointOffset == new Point2D())
				pTagControlPointOffset.Y = BoundingRectangle.Height / 2 * 1.5;
			// With the default offset filled in, a 0.6 inch flag centred at (4, 2) gets its tag at
			// (4, 2.45).
			newLocation.Offset(pTagControlPointOffset);
			pTagControlPointLocation = newLocation;
		}

		protected override void OnSizePositionChanged(EventArgs e)
		{
			base.OnSizePositionChanged(e);

			// A size still in pixels (not sized yet) is swapped for the fixed 3 by 0.6 inch size. It writes
			// through base.Size, so no property change event is raised from inside this handler.
			if (Size.GetUnitType() == MeasurementUnitType.Pixel)
			{
				base.Size = new Size2D(new MeasurementUnit(3.0, MeasurementUnitType.Inch), new MeasurementUnit(0.6, MeasurementUnitType.Inch));
			}

			// The tag follows the element by keeping its offset from the new centre. For example,
			// a centre moved to (5, 3) with offset (0, 0.45) puts the tag at (5, 3.45).
			Point2D newLocation = new Point2D(BoundingRectangle.Center.X, BoundingRectangle.Center.Y);
			newLocation.X += pTagControlPointOffset.X;
			newLocation.Y += pTagControlPointOffset.Y;

			pTagControlPointLocation = newLocation;
		}

		private void PositionConnectionPoints()
		{ }

		/// <summary>
		/// Linear search for the first stream in the list whose ProcessStreamID equals number;
		/// returns its position, or -1 when none matches or the list is empty.
		/// </summary>
		private int GetStreamIndex(int number, ArrayList psList)
		{
			bool found = false;
			int index = -1;

			for (int n = 0; n < psList.Count; n++)
			{
				if (((ProcessStream)psList[n]).ProcessStreamID == number)
				{
					index = n;
					found = true;
					break;
				}
			}

			if (found == true)
			{
				return index;
			}


			return -1;
		}

		/// <summary>
		/// Shifts the stored stream numbers down by one when some other stream is removed. Only numbers
		/// above the removed one are decremented, and the result is always false.
		/// </summary>
		public bool ProcessStreamRemoved(int removed, ArrayList psList)
		{
			if (connectedProcessStream != null)
			{
				// For example, if stream 3 is removed, a stored 5 becomes 4 while a stored 2
				// stays. The connected number is shifted only while a stream is attached and that
				// stream is not the one removed.
				if (connectedProcessStream.ProcessStreamID != removed && connectedStream > removed)
				{
					connectedStream--;
				}
			}

			if (linkedStream != removed && linkedStream > removed)
			{
				linkedStream--;
			}

			return false;
		}

		/// <summary>
		/// step is half the height. For a 3 by 0.6 inch box at the origin, step is 0.3, giving
		/// corners (0, 0), (2.7, 0), point (3, 0.3), (2.7, 0.6) and (0, 0.6): a rectangle whose
		/// right end is pointed.
		/// </summary>
		protected override void DrawShape(IRenderEngine engine)
		{
			base.DrawShape(engine);

			MeasurementUnit step;
			step = 0.5 * (BoundingRectangle.Bottom - BoundingRectangle.Top);

			Point2D UL;
			UL.Y = BoundingRectangle.Top;
			UL.X = BoundingRectangle.Left;

			Point2D UM;
			UM.Y = BoundingRectangle.Top;
			UM.X = BoundingRectangle.Right - step;

			Point2D LL;
			LL.Y = BoundingRectangle.Bottom;
			LL.X = BoundingRectangle.Left;

			Point2D LM;
			LM.Y = BoundingRectangle.Bottom;
			LM.X = BoundingRectangle.Right - step;

			Point2D LM1;
			LM1.Y = BoundingRectangle.Center.Y;
			// Only the Y value of LM1 is used below, as the height of the horizontal divider.
			LM1.X = BoundingRectangle.Left + step;

			Point2D R;
			R.Y = BoundingRectangle.Center.Y;
			R.X = BoundingRectangle.Right;

			Polyspline ps = new Polyspline();

			Line l1 = new Line(UL, UM);
			Line l2 = new Line(UM, R);
			Line l3 = new Line(R, LM);
			Line l4 = new Line(LM, LL);
			Line l5 = new Line(LL, UL);

			ps.AddToTail(l1);
			ps.AddToTail(l2);
			ps.AddToTail(l3);
			ps.AddToTail(l4);
			ps.AddToTail(l5);

			ps.CloseFigure(engine);


			// A temporary style with flat end caps is used for the outline and dividers, and is
			// disposed by the using block. The element's own Style is set back on the graphics
			// before leaving.
			using (Style style = new Style())
			{
				style.OutlineProperties.EndCap = LineCap.Flat;
				engine.Graphics.SetStyle(style);
				Rendering.FillGeometryPrimitive(engine, ps);
				Rendering.DrawGeometryPrimitive(engine, ps);

				MeasurementUnit width;
				width = BoundingRectangle.Width;

				// A half-width line from the left edge to a quarter of the width splits the left
				// quarter into an upper and a lower cell. For a 3 inch width the vertical divider
				// sits at 0.75 inch.
				Point2D a;
				Point2D b;
				a.X = UL.X;
				a.Y = LM1.Y;
				b.X = UL.X + width / 4;
				b.Y = LM1.Y;

				Rendering.DrawLine(engine, a, b);

				a.X = UL.X + width / 4;
				a.Y = LL.Y;
				b.X = UL.X + width / 4;
				b.Y = UL.Y;

				Rendering.DrawLine(engine, a, b);

				engine.Graphics.SetStyle(Style);
			}
		}

		/// <summary>
		/// Any exception while drawing text is shown in a message box instead of leaving the draw
		/// call.
		/// </summary>
		protected override void DrawText(IRenderEngine engine)
		{
			try
			{
				using (Style style = new Style())
				{
					using (Font fnt = new Font(Style.TextProperties.Font.Name, Style.TextProperties.Font.Size, Style.TextProperties.Font.Style))
					{
						style.TextProperties.Font = fnt;
						style.TextProperties.HorizontalAlignment = Style.TextProperties.HorizontalAlignment;
						engine.Graphics.SetStyle(style);

						Point2D UL;
						UL.Y = BoundingRectangle.Top;
						UL.X = BoundingRectangle.Left;

						Point2D LM1;
						LM1.Y = BoundingRectangle.Center.Y;
						LM1.X = BoundingRectangle.Left;

						MeasurementUnit step;
						step = BoundingRectangle.Width;

						string s = string.Format("{0}", streamFlagTag);
						// The tag box starts just past the divider, at 1.05 of a quarter width,
						// and takes 0.95 of the remaining three quarters. For a 3 inch width that
						// is x plus 0.7875 and 2.1375 wide.
						Rectangle2D rect11 = new Rectangle2D(UL.X + step / 4 * 1.05, UL.Y,
							step * 3 / 4 * .95, BoundingRectangle.Height);
						ParagraphText newText11 = new ParagraphText(s, rect11);
						newText11.RenderFill(engine.Graphics);


						s = "";

						s = string.Format("{0}", prevPage);

						Size2D size = Rendering.MeasureString(engine, s);

						// When prevPage has text, the tag point field is moved to the top left
						// corner, lifted by the text height, without any events. That overrides
						// the offset-based spot until the next placement.
						if (size.Width.Value > 0)
						{
							Point2D newTagControlLocation = new Point2D(BoundingRectangle.Left, BoundingRectangle.Top - size.Height);
							pTagControlPointLocation = newTagControlLocation;

							Rectangle2D rect21 = new Rectangle2D(GetInvertedPoint(EquipmentTagControlPoint).X, GetInvertedPoint(EquipmentTagControlPoint).Y, size.Width, size.Height);
							Rendering.DrawString(engine, s, rect21);
						}

						int contFromPage = 0;
						string contFromPageText = "";
						// The zero-based index is shown one-based. For example, -1 gives 0 and no
						// number, while index 2 prints " 3" in the upper left cell.
						contFromPage = continuedFromPage + 1;
						if (contFromPage > 0)
						{
							contFromPageText = " " + contFromPage.ToString();
						}

						Rectangle2D rect1 = new Rectangle2D(UL.X, UL.Y, step / 4, BoundingRectangle.Height / 2);
						ParagraphText newText1 = new ParagraphText(" " + contFromPageText, rect1);
						newText1.RenderFill(engine.Graphics);

						string connectedProcessStreamText = "";

						if (connectedProcessStream != null)
						{
							// A stream tagged "000" is shown blank in the lower left cell.
							if (connectedProcessStream.ProcessStreamTag == "000")
							{
								connectedProcessStreamText = "";
							}
							else
							{
								connectedProcessStreamText = connectedProcessStream.ProcessStreamTag;
							}
						}

						Rectangle2D rect2 = new Rectangle2D(LM1.X, LM1.Y, step / 4, BoundingRectangle.Height / 2);
						ParagraphText newText2 = new ParagraphText(" " + connectedProcessStreamText, rect2);
						newText2.RenderFill(engine.Graphics);
					}
				}
			}
			catch (Exception e)
			{
				MessageBox.Show(e.Message + "\r\n" + (e.InnerException != null ? e.InnerException.StackTrace : e.StackTrace));
			}
		}

		protected override void HookConnectionPointsEvents()
		{
			base.HookConnectionPointsEvents();
		}

		protected override void OnConnectedToPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
		{
			// Only a process stream owner is recorded. The ID is stored before the setter raises
			// its events, and the stream is redrawn so that its display can change.
			if (plugPoint.Owner is ProcessStream)
			{
				connectedStream = ((ProcessStream)plugPoint.Owner).ProcessStreamID;
				ConnectedProcessStream = (ProcessStream)plugPoint.Owner;
				connectedProcessStream.Invalidate();
			}
			base.OnConnectedToPlugPoint(connectionPoint, plugPoint);
		}

		protected override void OnDisconnectedFromPlugPoint(ConnectionPoint connectionPoint, PlugPoint plugPoint)
		{
			// The old stream is redrawn before the reference is dropped. The Disconnect signal
			// fires after linkedStream is cleared but while connectedStream and the stream
			// reference are still set.
			base.OnDisconnectedFromPlugPoint(connectionPoint, plugPoint);
			if (connectedProcessStream != null)
			{
				connectedProcessStream.Invalidate();
			}
			linkedStream = -1;
			Disconnect = true;
			connectedStream = -1;
			connectedProcessStream = null;
		}

		public override bool CanEditText()
		{
			return false;
		}

		protected override void OnDoubleClick(DiagramMouseEventArgs e)
		{
			bool flag = false;
			// The bounds check covers -1, which means the page is unknown, and an index past the
			// last page. In either case the search falls through to scanning all pages.
			if (continuedFromPage > -1 && continuedFromPage < Page.Document.PageCount)
			{
				Page p = Page.Document.Pages[continuedFromPage];
				foreach (Element q in p.Elements)
				{
					if (q is IStreamFlagNextPage && ((IStreamFlagNextPage)q).LinkedFlag == this)
					{
						Page.Document.ActivePage = p;
						q.Page.SelectedElements.Clear();
						q.Selected = true;
						flag = true;
						break;
					}
				}
			}

			if (!flag)
			{
				foreach (Page p in Page.Document.Pages)
				{
					foreach (Element e1 in p.Elements)
					{
						// The fallback matches by ID and records the page where the flag was
						// found, so the next double-click can look there first.
						if (e1 is IStreamFlagNextPage && ((IStreamFlagNextPage)e1).StreamFlagNextID == linkedFlagID)
						{
							Page.Document.ActivePage = p;
							e1.Page.SelectedElements.Clear();
							e1.Selected = true;
							flag = true;
							continuedFromPage = p.Document.Pages.IndexOf(p);
							break;
						}
					}
				}
			}

			if (!flag)
				MessageBox.Show("Flag not linked to another flag", "Error", MessageBoxButtons.OK);
		}

		protected override void OnClick(DiagramMouseEventArgs e)
		{ }

		/// <summary>
		/// Copies the tag text, drawing name, previous page text and tag point place and offset.
		/// Stream and flag numbers and references are not copied here. The string copies go through
		/// the property setters, so they raise change events on the copy.
		/// </summary>
		protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		{
			base.CloneInternals(shallowCopy, resetNontransferableData);

			if (!(shallowCopy is IStreamFlagPrevPage))
				return;

			//Copy individual variables
			(shallowCopy as StreamFlagPrevPage).StreamFlagTag = streamFlagTag;
			(shallowCopy as StreamFlagPrevPage).ContinuedFromDrawing = continuedFromDrawing;
			(shallowCopy as StreamFlagPrevPage).PrevPage = prevPage;
			(shallowCopy as StreamFlagPrevPage).pTagControlPointLocation = pTagControlPointLocation;
			(shallowCopy as StreamFlagPrevPage).pTagControlPointOffset = pTagControlPointOffset;
		}
		#endregion
	}
}
