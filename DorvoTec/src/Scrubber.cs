using IxdaLio.CycadDOM;
using IxdaLio.Serialization;
using IxdaLio.CycadDOM.Library;
using System;
using IxdaLio.CycadDOM.Measurement;
using System.ComponentModel;

namespace DorvoTec
{
	/// <summary>
	/// Custom element used for demonstration purposes.
	/// </summary>
	[CustomElementTypeAttribute("Scrubber","Frank Caldatec", "Old Library")]
	public class Scrubber : Custom2DElement
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public Scrubber()
		{
            // Sets a 0.75 point outline for new elements only; the archive constructor does not
            // set it.
            MeasurementUnit mU = new MeasurementUnit(0.75, MeasurementUnitType.Point);
            Style.OutlineProperties.Weight = new LineWeight(mU);
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		[Description("Constructor.")]
		protected Scrubber(StructuredDeserializationArchive archive):
			base(archive)
		{
		}


		/// <summary>
		/// Serializes the object info part for the element.
		/// </summary>
		[Description("Serializes the object info part for the element.")]
        protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
		{
			base.SerializeObjectInfo(archive);
			// The version written here must match the one read in DeserializeObjectInfo, so change
			// both together or previously saved files will no longer load.
			archive.WriteVersion(2,0,0,0);
		}


		/// <summary>
		/// Deserializes the object info part for the element.
		/// </summary>
		[Description("Deserializes the object info part for the element.")]
        protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
		{
			base.DeserializeObjectInfo(archive);
			// Reads the same version written by SerializeObjectInfo, after the base part, keeping
			// the read order equal to the write order.
			archive.ReadVersion(2,0,0,0);
		}


		/// <summary>
		/// Draws the shape of the element.
		/// </summary>
		/// <param name="engine">Reference to the render engine.</param>
		protected override void DrawShape(IRenderEngine engine)
		{
			Rendering.DrawRectangle(engine, BoundingRectangle);
            // The red color is set after the outline is drawn, so it affects only the text.
            engine.Graphics.TextProperties.Color = System.Drawing.Color.Red;
            Rendering.DrawString(engine, "Hello World", BoundingRectangle);
		}


		/// <summary>
		/// Called from ICloneable.Copy to clone this object as a shallow copy.
		/// </summary>
		/// <param name="shallowCopy">The shallow copy beeing created that must also
		/// be set on the inheritance base object.</param>
		/// <param name="resetNontransferableData">A parameter that tells if we need
		/// to reset pointers to other objects. A shallow copy would typically need this in 
		/// orther to avoid a ripple effect caused by cloning.</param>
        protected override void CloneInternals(BaseObject shallowCopy, bool resetNontransferableData)
		{
			// No fields of its own to copy, so the base copy is all that is needed.
			base.CloneInternals (shallowCopy, resetNontransferableData);
		}



	}
}
