using System.ComponentModel;
using System.Security.Permissions;
using IxdaLio;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Measurement;
using IxdaLio.CycadDOM.Library;
using IxdaLio.CycadDOM.Geometry2D;
using IxdaLio.Serialization;

namespace DorvoTec
{
	/// <summary>
	/// Represents a blower.
	/// </summary>
	[CustomElementType("Blower", "Sam Porter", "Deprecated")]
	internal class Blower : Pump
	{
		#region Constructor and Serialization

		/// <summary>
		/// Constructor.
		/// </summary>
		public Blower() : base()
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		[Description("Constructor.")]
		protected Blower(StructuredDeserializationArchive archive) : base(archive)
		{
		}

		/// <summary>
		/// Serializes the object info part for the element.
		/// </summary>
		[Description("Serializes the object info part for the element.")]
		protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
		{
			// Pump writes its own data and version first. This version follows it and must be read
			// back in the same order in DeserializeObjectInfo.
			base.SerializeObjectInfo(archive); // Should call down the inheritance chain.

			// *** This version is higher than the Pump's because the initial part of the serialization ***
			// code is mostly inherited from Pump.  If a public member is added to Pump, then give that another
			// version number.  If a public member is added here, leave Pump's version number untouched, and
			// increment this version below.

			archive.WriteVersion(2,0,0,1);
		}

		/// <summary>
		/// Deserializes the object info part for the element.
		/// </summary>
		[Description("Deserializes the object info part for the element.")]
		protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
		{
			base.DeserializeObjectInfo(archive);

			archive.ReadVersion(2,0,0,1);
		}

		#endregion // Constructor and Serialization

		#region Cloning

		/// <summary>
		/// Called after InitializeToDefaultValues within the shallow copying process.  This method must shallow copy the relevent
		/// internals of this object into the shallowCopy parameter.
		/// </summary>
		protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		{
			base.CloneInternals (shallowCopy, resetNontransferableData);
		}
		
		#endregion // Cloning

		#region Drawing

		/// <summary>
		/// Draws the blower.
		/// </summary>
		protected override void DrawShape(IRenderEngine engine)
		{
			Point2D start = new Point2D(BoundingRectangle.Left, BoundingRectangle.Top);
			MeasurementUnit circleW = new MeasurementUnit();
			circleW = BoundingRectangle.Width;
			MeasurementUnit circleH = new MeasurementUnit();
			circleH = BoundingRectangle.Height;

			Point2D pos4a = new Point2D();
			Point2D pos5a = new Point2D();
			Point2D pos4b = new Point2D();
			Point2D pos5b = new Point2D();

			pos4a.X = start.X; 
			// Both lines start on the left edge and fan out toward 0.9 of the width: the upper
			// line runs from 0.4333 to 0.2 of the height and the lower from 0.5667 to 0.8. For
			// example, with a height of 30 the upper line starts at y 13 and ends at y 6.
			pos4a.Y = start. Y + circleH * 0.4333; 

			pos5a.X = start.X + circleW * 0.9;
			pos5a.Y = start. Y + circleH * 0.2; 

			pos4b.X = start.X; 
			pos4b.Y = start. Y + circleH * 0.5667; 

			pos5b.X = start.X + circleW * 0.9;
			pos5b.Y = start. Y + circleH * 0.8; 

			Arc arc3 = new Arc(new Rectangle2D(BoundingRectangle.Left, BoundingRectangle.Top, circleW, circleH),0,360);
			Line line8 = new Line(pos4a, pos5a);
			Line line9 = new Line(pos4b, pos5b);

			// spline7 is built but only line8 and line9 are drawn on their own.
			Polyspline spline7 = new Polyspline();
			spline7.AddToTail(line8);
			spline7.AddToTail(line9);

			// The circle is filled before it is outlined and before the lines are drawn, so the
			// fill does not cover them.
			Rendering.FillGeometryPrimitive(engine, arc3);
			Rendering.DrawGeometryPrimitive(engine, arc3);
			Rendering.DrawGeometryPrimitive(engine, line8);
			Rendering.DrawGeometryPrimitive(engine, line9);
		}

		#endregion // Drawing	
	}
}
