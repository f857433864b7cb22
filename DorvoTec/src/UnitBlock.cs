using System.ComponentModel;
using System.Drawing;

using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Library;
using IxdaLio.Serialization;


namespace DorvoTec
  {
  /// <summary>
  /// A custom element that is a 2D element type.
  /// </summary>
  [CustomElementType("UnitBlock","Alex Sample","Old Library")]
  public class UnitBlock : Custom2DElement
    {
    /// <summary>
    /// Constructor.
    /// </summary>
    public UnitBlock() : base()
      {
      }

    /// <summary>
    /// Constructor.
    /// </summary>
    [Description("Constructor.")]
    protected UnitBlock(StructuredDeserializationArchive archive) : base(archive)
      {
      }
    #region Serialization/Deserialization
    /// <summary>
    /// Serializes the object info part for the element.
    /// </summary>
    [Description("Serializes the object info part for the element.")]
    protected override void SerializeObjectInfo(StructuredSerializationArchive archive)
      {
      // The base data is written first. DeserializeObjectInfo must read in the same order.
      base.SerializeObjectInfo(archive);
      // The version marker follows the base data. The matching ReadVersion uses the same numbers,
      // so both must change together.
      archive.WriteVersion(2,0,0,0);
      }

    /// <summary>
    /// Deserializes the object info part for the element.
    /// </summary>
    [Description("Deserializes the object info part for the element.")]
    protected override void DeserializeObjectInfo(StructuredDeserializationArchive archive)
      {
      base.DeserializeObjectInfo(archive);      
      archive.ReadVersion(2,0,0,0);
      }
    #endregion

    /// <summary>
    /// Draws the shape.
    /// </summary>
    protected override void DrawShape(IRenderEngine engine)
      {
      // The outline is drawn before the text so the label sits on top. The red color must be set
      // before DrawString uses it.
      IxdaLio.CycadDOM.Rendering.DrawRectangle(engine,this.BoundingRectangle);
      engine.Graphics.TextProperties.Color = Color.Red;
      IxdaLio.CycadDOM.Rendering.DrawString(engine,"Hello World",this.BoundingRectangle);
      }

    /// <summary>
    /// Clones the custom element.
    /// </summary>
    protected override void CloneInternals(BaseObject shallowCopy,bool resetNontransferableData)
      {
      // The class has no fields of its own, so only the base state is copied.
      base.CloneInternals (shallowCopy,resetNontransferableData);
      }
    }
  }
