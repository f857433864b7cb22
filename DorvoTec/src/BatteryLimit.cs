/*
 * Defines a diagram element that draws a three-segment stepped line across its bounding rectangle
 * and labels its two ends with the Inside and Outside strings. The Orientation value controls
 * which stepped path is drawn and where each label is placed. Setting Orientation also resizes the
 * element to a narrow strip that matches that orientation. Each property setter calls Invalidate
 * so the element redraws. The serialize, deserialize and clone overrides each handle the same
 * three values: inside, outside and orientation.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Security.Permissions;
using IxdaLio;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.CycadDOM.Library;
using IxdaLio.Serialization;

namespace DorvoTec
{
	/// <summary>
	/// Represents a battery limit.
	/// </summary>
    [CustomElementTypeAttribute("BatteryLimit", "Sam Porter", "Steady State", "Dynamic", "Common")]
    [CycadElement("BatteryLimit")]
    [TypeConverter(typeof(CycadElementTypeConverter))]
    public class BatteryLimit : Custom2DElement
	{
		#region Constructor

		/// <summary>
		/// Constructor
		/// </summary>
		public BatteryLimit() : base()
		{
			// Only the parameterless constructor sets this half-point outline weight; the archive
			// constructor leaves style to the base class.
			Style.OutlineProperties.Weight = new LineWeight(new MeasurementUnit(0.5, MeasurementUnitType.Points));
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		[Description("Constructor.")]
		protected BatteryLimit(StructuredDeserializationArchive archive) : base(archive)
		{
		}

		/// <summary>
		/// Serializes the object info part for the element.
		/// </summary>
		[Description("Serializes the object info part for the element.")]
		protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
		{
			base.SerializeObjectInfo(archive);

			// The version is written after the base data, and DeserializeObjectInfo reads it at
			// the same point, so a new field must be added in the same position in both methods.
			archive.WriteVersion(2, 0, 0, 0);

			archive.Write(inside);
			archive.Write(outside);
			// The enum is stored as its integer value, so changing the enum's numeric values would
			// change how stored elements load.
			archive.Write((int)orient);
		}

		/// <summary>
		/// Deserializes the object info part for the element.
		/// </summary>
		[Description("Deserializes the object info part for the element.")]
		protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
		{
			base.DeserializeObjectInfo(archive);

			archive.ReadVersion(2, 0, 0, 0);

			inside = archive.ReadString();
			outside = archive.ReadString();
			// This assigns the field rather than the property, so loading does not resize the
			// element or call Invalidate.
			orient = (eVesselOrientation2)archive.ReadInt32();
		}

		private string inside = "";
		/// <summary>
		/// The name of the responsible party on the inside of the battery limit.
		/// </summary>
		[Description("The name of the responsible party on the inside of the battery limit.")]
        [CycadElement]
		public string Inside
		{
			get
			{
				return inside;
			}
			set
			{
				inside = value;
				// Invalidate makes the element redraw, so DrawText shows the new label.
				Invalidate();
			}
		}

		private string outside = "";
		/// <summary>
		/// The name of the responsible party on the outside of the battery limit.
		/// </summary>
		[Description("The name of the responsible party on the outside of the battery limit.")]
        [CycadElement]
		public string Outside
		{
			get
			{
				return outside;
			}
			set
			{
				outside = value;
				Invalidate();
			}
		}

		private eVesselOrientation2 orient = eVesselOrientation2.Left;
		/// <summary>
		/// The orientation of the battery limit.
		/// </summary>
		[Description("The orientation of the battery limit.")]
        [CycadElement]
		public eVesselOrientation2 Orientation
		{
			get
			{
				return orient;
			}
			set
			{
				orient = value;
				// Left and Right get a tall strip 0.25 inch wide by 1 inch high, and Up and Down
				// get a 1 by 0.25 inch strip. Any other enum value falls into the else branch.
				if (orient == eVesselOrientation2.Left || orient == eVesselOrientation2.Right)
				{
					Size2D tempSize = new Size2D(new Point2D(new MeasurementUnit(0.25, MeasurementUnitType.Inches), new MeasurementUnit(1, MeasurementUnitType.Inches)));
					this.Size = tempSize;

				}
				else
				{
					Size2D tempSize = new Size2D(new Point2D(new MeasurementUnit(1, MeasurementUnitType.Inches), new MeasurementUnit(0.25, MeasurementUnitType.Inches)));
					this.Size = tempSize;
				}
				Invalidate();
			}
		}


		protected override void OnAddToDiagram(IxdaLio.CycadDOM.Document document)
		{
			base.OnAddToDiagram (document);
		}

		protected override void OnSizePositionChanged(EventArgs e)
		{
			base.OnSizePositionChanged (e);
			// A size in pixels is replaced by 0.25 by 1.5 inches. If setting Size raises this
			// handler again, the new inch size fails the pixel check, so the replacement does not
			// repeat.
			if (Size.GetUnitType() == MeasurementUnitType.Pixel)
			{
				Size = new Size2D(new MeasurementUnit(0.25, MeasurementUnitType.Inches), new MeasurementUnit(1.50, MeasurementUnitType.Inches));


			}
		}

		#endregion // Constructor

		#region Drawing

		/// <summary>
		/// Draws the shape of the battery limit.
		/// </summary>
		protected override void DrawShape(IRenderEngine engine)
		{
			Point2D start = new Point2D();
			Point2D end = new Point2D();

			Polyspline spline = new Polyspline();
			Line line1 = null;
			Line line2 = null;
			Line line3 = null;


			// For Left, the path runs along the top from Left to the center, down the vertical
			// center line, then along the bottom to Right. For a rectangle spanning X 0 to 0.25,
			// the step sits at X 0.125.
			if(orient == eVesselOrientation2.Left) 
			{
				start.X = BoundingRectangle.Left;
				start.Y = BoundingRectangle.Top;
				end.X = BoundingRectangle.Center.X;
				end.Y = BoundingRectangle.Top;
				
				line1 = new Line(start, end);

				start.X = BoundingRectangle.Center.X;
				start.Y = BoundingRectangle.Top;
				end.X = BoundingRectangle.Center.X;
				end.Y = BoundingRectangle.Bottom;

				line2 = new Line(start, end);

				start.X = BoundingRectangle.Center.X;
				start.Y = BoundingRectangle.Bottom;
				end.X = BoundingRectangle.Right;
				end.Y = BoundingRectangle.Bottom;

				line3 = new Line(start, end);
			}

			// This mirrors Left: the top segment starts at Right, and the bottom segment ends at
			// Left.
			if(orient == eVesselOrientation2.Right) 
			{
				start.X = BoundingRectangle.Right;
				start.Y = BoundingRectangle.Top;
				end.X = BoundingRectangle.Center.X;
				end.Y = BoundingRectangle.Top;
				
				line1 = new Line(start, end);

				start.X = BoundingRectangle.Center.X;
				start.Y = BoundingRectangle.Top;
				end.X = BoundingRectangle.Center.X;
				end.Y = BoundingRectangle.Bottom;

				line2 = new Line(start, end);

				start.X = BoundingRectangle.Center.X;
				start.Y = BoundingRectangle.Bottom;
				end.X = BoundingRectangle.Left;
				end.Y = BoundingRectangle.Bottom;

				line3 = new Line(start, end);
			}

			// For Up, the path runs down the left edge from Top to the middle, across the
			// horizontal center line, then down the right edge to Bottom.
			if(orient == eVesselOrientation2.Up) 
			{
				start.X = BoundingRectangle.Left;
				start.Y = BoundingRectangle.Top;
				end.X = BoundingRectangle.Left;
				end.Y = BoundingRectangle.Center.Y;
				
				line1 = new Line(start, end);

				start.X = BoundingRectangle.Left;
				start.Y = BoundingRectangle.Center.Y;
				end.X = BoundingRectangle.Right;
				end.Y = BoundingRectangle.Center.Y;

				line2 = new Line(start, end);

				start.X = BoundingRectangle.Right;
				start.Y = BoundingRectangle.Center.Y;
				end.X = BoundingRectangle.Right;
				end.Y = BoundingRectangle.Bottom;

				line3 = new Line(start, end);
			}

			// For Down, the path runs up the left edge from Bottom to the middle, across the
			// center line, then up the right edge to Top.
			if(orient == eVesselOrientation2.Down) 
			{
				start.X = BoundingRectangle.Left;
				start.Y = BoundingRectangle.Bottom;
				end.X = BoundingRectangle.Left;
				end.Y = BoundingRectangle.Center.Y;
				
				line1 = new Line(start, end);

				start.X = BoundingRectangle.Left;
				start.Y = BoundingRectangle.Center.Y;
				end.X = BoundingRectangle.Right;
				end.Y = BoundingRectangle.Center.Y;

				line2 = new Line(start, end);

				start.X = BoundingRectangle.Right;
				start.Y = BoundingRectangle.Center.Y;
				end.X = BoundingRectangle.Right;
				end.Y = BoundingRectangle.Top;

				line3 = new Line(start, end);
			}

			// The three segments meet end to end, so adding them in this order forms one
			// continuous path.
			spline.AddToTail(line1);
			spline.AddToTail(line2);
			spline.AddToTail(line3);

			Rendering.DrawGeometryPrimitive(engine, spline);

		}

		protected override void DrawText(IRenderEngine engine)
		{
			// A local copy of the element's style is set on the graphics for the labels, and the
			// using block disposes it afterwards.
			using (Style style = new Style())
			{
				Style.CopyValue(style);
				string insideString ="";
				string outsideString ="";

				// Formatting with "{0}" turns a null label into an empty string before it is
				// measured.
				insideString = string.Format("{0}", inside);
				outsideString = string.Format("{0}", outside);

				Size2D insideSize = Rendering.MeasureString(engine, insideString);
				Size2D outsideSize = Rendering.MeasureString(engine, outsideString);

				Point2D insidePoint = new Point2D();
				Point2D outsidePoint = new Point2D();
				// The inside label ends 0.1 of its own width before Left. For example, a 1-inch
				// label spans Left − 1.1 to Left − 0.1. Each label is vertically centered on the
				// top or bottom edge where its path segment ends.
				if(orient == eVesselOrientation2.Left) 
				{
					insidePoint.X = BoundingRectangle.Left -insideSize.Width * 1.1; 
					insidePoint.Y = BoundingRectangle.Top -insideSize.Height / 2; 

					outsidePoint.X = BoundingRectangle.Right + outsideSize.Width * 0.1;
					outsidePoint.Y = BoundingRectangle.Bottom - outsideSize.Height / 2; 
				}

				// This mirrors Left: the inside label starts just past Right, and the outside
				// label ends just before Left.
				if(orient == eVesselOrientation2.Right) 
				{
					insidePoint.X = BoundingRectangle.Right + insideSize.Width * 0.1; 
					insidePoint.Y = BoundingRectangle.Top -insideSize.Height / 2; 

					outsidePoint.X = BoundingRectangle.Left -outsideSize.Width * 1.1;
					outsidePoint.Y = BoundingRectangle.Bottom - outsideSize.Height / 2; 
				}

				// For Up, each label is centered horizontally on an edge. The inside label sits
				// above Top with a gap of 0.1 of its height, and the outside label sits below
				// Bottom.
				if(orient == eVesselOrientation2.Up) 
				{
					insidePoint.X = BoundingRectangle.Left - insideSize.Width / 2; 
					insidePoint.Y = BoundingRectangle.Top - insideSize.Height * 1.1; 

					outsidePoint.X = BoundingRectangle.Right - outsideSize.Width / 2;
					outsidePoint.Y = BoundingRectangle.Bottom + outsideSize.Height * 0.1; 
				}

				// Down swaps the horizontal edges of Up: the inside label is centered on Right and
				// the outside label on Left.
				if(orient == eVesselOrientation2.Down) 
				{
					insidePoint.X = BoundingRectangle.Right - insideSize.Width / 2; 
					insidePoint.Y = BoundingRectangle.Top - insideSize.Height * 1.1; 

					outsidePoint.X = BoundingRectangle.Left - outsideSize.Width / 2;
					outsidePoint.Y = BoundingRectangle.Bottom + outsideSize.Height * 0.1; 

				}

				// The style must be set before either RenderFill call, because both labels draw
				// with it.
				engine.Graphics.SetStyle(style);
				Rectangle2D insideRect = new Rectangle2D(insidePoint.X, insidePoint.Y, insideSize.Width, insideSize.Height);
				ParagraphText paraText1 = new ParagraphText(insideString, insideRect);
				paraText1.RenderFill(engine.Graphics);

				Rectangle2D outsideRect = new Rectangle2D(outsidePoint.X, outsidePoint.Y, outsideSize.Width, outsideSize.Height);
				ParagraphText paraText2 = new ParagraphText(outsideString, outsideRect);
				paraText2.RenderFill(engine.Graphics);
			}
		}

		#endregion // Drawing

		#region Cloning

		protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		{
			base.CloneInternals (shallowCopy, resetNontransferableData);
			// The labels are copied through their properties, so the copy is invalidated. The
			// orientation is copied through the field, so the copy keeps the size the base class
			// gave it instead of being resized.
			if(!(shallowCopy is BatteryLimit))
			{
				return;
			}
			(shallowCopy as BatteryLimit).Outside = this.Outside;
			(shallowCopy as BatteryLimit).Inside = this.Inside;
			(shallowCopy as BatteryLimit).orient = this.orient;
		}

		#endregion // Cloning	
	}
}
