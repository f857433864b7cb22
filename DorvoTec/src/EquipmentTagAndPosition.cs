/*
 * Holds how an equipment tag is drawn on a flowsheet: its text, placement, border shape, spacing,
 * border line weight and whether it is shown. A converter edits all of this as one comma-separated
 * string in a property grid. Setters raise change events through the base class unless FromConvert
 * is set, which the converter sets while filling a new object. Serialize writes every field under
 * version 2.0.0.5. Deserialize reads back only the fields the stored version contains and keeps
 * defaults for the rest. Clone is a plain memberwise copy.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Security.Permissions;

using IxdaLio.Serialization;

using System.Drawing;
using System.Drawing.Design;
using IxdaLio;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Design;
using IxdaLio.CycadDOM.Measurement;

namespace DorvoTec
{
    [TypeConverter(typeof(EquipmentTagConverterNew))]
    public class EquipmentTagAndPositionNew : BaseValue, ICloneable, IInlineSerialization
    {
        #region convert
        /// <summary>
        /// Skips the base event while FromConvert is true, so the converter can fill a new object
        /// without notifications. Every setter passes this.FromConvert here.
        /// </summary>
        private void RaisePropertyChangingEvent(string name, bool fromConvert)
        {
            if (fromConvert == false)
            {
                this.RaisePropertyChangingEvent(name);
            }
        }
        private void RaisePropertyChangedEvent(string name, bool fromConvert)
        {
            if (fromConvert == false)
            {
                this.RaisePropertyChangedEvent(name);
            }
        }
        [Description("Choose whether to display the tag on the flowsheet.")]
        public bool DisplayTag
        {
            get
            {
                return displayTag;
            }
            set
            {
                if (value != displayTag)
                {
                    this.RaisePropertyChangingEvent("DisplayTag", this.FromConvert);

                    displayTag = value;
                    this.RaisePropertyChangedEvent("DisplayTag", this.FromConvert);
                }
            }
        }
        [Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))]
        public string EquipmentTag
        {
            get
            {
                return equipmentTag;
            }
            set
            {

                if (value != equipmentTag)
                {
                    this.RaisePropertyChangingEvent("EquipmentTag", this.FromConvert);

                    equipmentTag = value;
                    this.RaisePropertyChangedEvent("EquipmentTag", this.FromConvert);
                }
            }
        }
        public eEquipmentTagPosition Position
        {
            get
            {
                return position;
            }
            set
            {

                if (value != position)
                {
                    this.RaisePropertyChangingEvent("Position", this.FromConvert);

                    position = value;
                    this.RaisePropertyChangedEvent("Position", this.FromConvert);
                }
            }
        }
        public eEquipmentTagBorder BorderShape
        {
            get
            {
                return borderShape;
            }
            set
            {
                if (value != borderShape)
                {
                    this.RaisePropertyChangingEvent("BorderShape", this.FromConvert);

                    borderShape = value;
                    this.RaisePropertyChangedEvent("BorderShape", this.FromConvert);
                }
            }
        }
        public MeasurementUnit TagSpacing
        {
            get
            {
                return tagSpacing;
            }
            set
            {
                if (value != tagSpacing)
                {
                    this.RaisePropertyChangingEvent("TagSpacing", this.FromConvert);

                    tagSpacing = value;
                    this.RaisePropertyChangedEvent("TagSpacing", this.FromConvert);
                }
            }
        }
        public MeasurementUnit LineWeight
        {
            get
            {
                return borderLineWeight;
            }
            set
            {
                if (value != borderLineWeight)
                {
                    this.RaisePropertyChangingEvent("LineWeight", this.FromConvert);

                    borderLineWeight = value;
                    this.RaisePropertyChangedEvent("LineWeight", this.FromConvert);
                }
            }
        }

        private String equipmentTag = ""; 
        /// <summary>
        /// These initial values apply to new objects and to fields missing from older archives:
        /// MiddleLeft, Rectangle, 0.2 mm spacing, 0.3 px line weight and tag displayed.
        /// </summary>
        private eEquipmentTagPosition position = eEquipmentTagPosition.MiddleLeft;
        private eEquipmentTagBorder borderShape = eEquipmentTagBorder.Rectangle;
        private MeasurementUnit tagSpacing = new MeasurementUnit(0.2, MeasurementUnitType.Millimeters);
        /// <summary>
        /// Only the number of this measurement is serialized; Deserialize always rebuilds it in
        /// Pixels.
        /// </summary>
        private MeasurementUnit borderLineWeight = new MeasurementUnit(0.3, MeasurementUnitType.Pixels);
        private bool displayTag = true;
        #endregion

        private System.Guid objectId;

        public EquipmentTagAndPositionNew()
            : base()
        {
            // Clone copies this field, so a copy keeps its source's ObjectId.
            objectId = System.Guid.NewGuid();
        }

        [Browsable(false)]
        public System.Guid ObjectId
        {
            get
            {
                return objectId;
            }
        }

        /// <summary>
        /// Reads nothing from the archive and leaves objectId unassigned; the field initializers
        /// supply defaults until Deserialize runs.
        /// </summary>
        protected EquipmentTagAndPositionNew(StructuredDeserializationArchive archive)
        {
        }
        public void Serialize(StructuredSerializationArchive archive)
        {
            // Deserialize must read the same sequence: tag, position, border, spacing value,
            // spacing unit, line-weight value, display flag. Position and border are written as
            // Int32.
            archive.WriteVersion(2, 0, 0, 5);
            archive.Write(this.equipmentTag);
            archive.Write((Int32)this.position);
            archive.Write((Int32)this.borderShape);
            archive.Write(this.tagSpacing.Value);
            archive.Write((Int32)this.tagSpacing.UnitType);

            // The unit of the line weight is not written, so it always reads back as Pixels
            // whatever unit it held.
            archive.Write(this.borderLineWeight.Value);
            archive.Write(this.displayTag);   

        }

        public void Deserialize(StructuredDeserializationArchive archive)
        {
            int version = archive.ReadVersion(2, 0, 0, 5);
            this.equipmentTag = archive.ReadString();
            this.position = (eEquipmentTagPosition)(short)archive.ReadInt32();
            this.borderShape = (eEquipmentTagBorder)(short)archive.ReadInt32();
            if (version > DottedVersion.BuildVersion(2, 0, 0, 3))
            {
                double amount = archive.ReadDouble();
                MeasurementUnitType type = (MeasurementUnitType)archive.ReadInt32();
                this.tagSpacing = new MeasurementUnit(amount, type);

                double amounta = archive.ReadDouble();
                this.borderLineWeight = new MeasurementUnit(amounta, MeasurementUnitType.Pixels);
            }

            if (version > DottedVersion.BuildVersion(2, 0, 0, 4))
            {
                this.displayTag = archive.ReadBoolean();                

            }
        }
        [Browsable(false)]
        public bool Deserializing
        {
            get
            {
                return deserializing;
            }
            set
            {
                this.deserializing = value;
            }
        }

        private bool deserializing;

        #region ICloneable Members

        public object Clone()
        {
            // The copy carries the same field values as the source, including objectId.
            EquipmentTagAndPositionNew eqTag = this.MemberwiseClone() as EquipmentTagAndPositionNew;

            return eqTag;
        }
        #endregion
    }

    /// <summary>
    /// Converts between this value and a "tag, position, border, spacing unit" string, e.g. "P-101,
    /// TopLeft, Circle, 0.2 mm".
    /// </summary>
    class EquipmentTagConverterNew : ExpandableObjectConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (value is string)
            {
                try
                {
                    string[] tempString = new string[2]{"",""};                
                    // Fields are taken by position from a split on every comma: s[0] is the tag,
                    // s[1] the position name, s[2] the border name and s[3] the spacing. A comma
                    // inside the tag text shifts each later field by one.
                    string[] s = ((string)value).Split(',');
                    int Position = ((string)value).IndexOf(',');
                    // A string with no comma, or with fewer than four comma-separated parts, never
                    // reaches the return below and ends in the ArgumentException.
                    if (Position != -1)
                    {
                        string equipTag = ((string)value).Substring(0, Position);
                        int nDecLength = (((string)value).Length - 1) - Position;
                        string strDesc = ((string)value).Substring(Position + 1, nDecLength);


                        EquipmentTagAndPositionNew EquipmentTag = new EquipmentTagAndPositionNew();

                        // Set before the setters run so they fill the object silently; it is
                        // cleared just before the return.
                        EquipmentTag.FromConvert = true;
                        // Links the value to the edited element when the grid's instance is a
                        // Custom2DElement. A null context throws here and becomes the
                        // ArgumentException.
                        if (context.Instance is Custom2DElement)
                        {
                            EquipmentTag.Parent = (Element)context.Instance;
                        }
                        if (s.Length > 0)
                        {
                            EquipmentTag.EquipmentTag = s[0].Trim();
                        }
                        if (s.Length > 1)
                        {
                            strDesc = s[1].Trim();

                            // Names must match the enum spelling exactly after trimming; any other
                            // text leaves Position at its MiddleLeft default. "MiddleCenter" is
                            // accepted alongside "MiddleCentre", the spelling that ConvertTo
                            // writes for that member.
                            if (strDesc.Trim() == "TopLeft")
                            {
                                EquipmentTag.Position = eEquipmentTagPosition.TopLeft;
                            }
                            else if (strDesc.Trim() == "TopCenter")
                            {
                                EquipmentTag.Position = eEquipmentTagPosition.TopCenter;
                            }
                            else if (strDesc.Trim() == "TopRight")
                            {
                                EquipmentTag.Position = eEquipmentTagPosition.TopRight;
                            }
                            else if (strDesc.Trim() == "BottomCenter")
                            {
                                EquipmentTag.Position = eEquipmentTagPosition.BottomCenter;
                            }
                            else if (strDesc.Trim() == "BottomLeft")
                            {
                                EquipmentTag.Position = eEquipmentTagPosition.BottomLeft;
                            }
                            else if (strDesc.Trim() == "BottomRight")
                            {
                                EquipmentTag.Position = eEquipmentTagPosition.BottomRight;
                            }
                            else if (strDesc.Trim() == "MiddleLeft")
                            {
                                EquipmentTag.Position = eEquipmentTagPosition.MiddleLeft;
                            }
                            else if (strDesc.Trim() == "MiddleRight")
                            {
                                EquipmentTag.Position = eEquipmentTagPosition.MiddleRight;
                            }
                            else if (strDesc.Trim() == "MiddleCenter" || strDesc.Trim() == "MiddleCentre")
                            {
                                EquipmentTag.Position = eEquipmentTagPosition.MiddleCentre;
                            }
                            
                            

                        }
                        if (s.Length > 2)
                        {
                            string strType = s[2].Trim();                      

                            // Unknown border names, including a different letter case, leave
                            // BorderShape at its Rectangle default.
                            if (strType == "None")
                            {
                                EquipmentTag.BorderShape = eEquipmentTagBorder.None;
                            }
                            else if (strType == "Rectangle")
                            {
                                EquipmentTag.BorderShape = eEquipmentTagBorder.Rectangle;
                            }
                            else if (strType == "Circle")
                            {
                                EquipmentTag.BorderShape = eEquipmentTagBorder.Circle;
                            }
                            else if (strType == "Ellipse")
                            {
                                EquipmentTag.BorderShape = eEquipmentTagBorder.Ellipse;
                            }
                            else if (strType == "RoundedRectangle")
                            {
                                EquipmentTag.BorderShape = eEquipmentTagBorder.RoundedRectangle;
                            }
                        }
                        if (s.Length > 3)
                        {
                            String strDis = s[3].Trim();
                            // Only the number before the first space is used, and the unit is
                            // always Millimeters, so "0.5 in" becomes 0.5 mm. If the number does
                            // not parse in the invariant culture, spacing stays 0.2 mm.
                            string[] stringTemp = strDis.Split(' ');
                            double Dis = 0;
                            if (stringTemp.Length > 0)
                            {
                                if(Double.TryParse(stringTemp[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out Dis))
                                {
                                    EquipmentTag.TagSpacing = new MeasurementUnit(Dis, MeasurementUnitType.Millimeters);
                                }
                            }

                            EquipmentTag.FromConvert = false;
                            return EquipmentTag;  
                        }                                          
                    }
                }
                catch
                {
                    // Fall through
                }
                // Every exception from the try block, and every input with fewer than four parts,
                // ends here.
                throw new ArgumentException("Cannot convert '" + (string)value + "' to type EquipmentTag");
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context,System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is EquipmentTagAndPositionNew)
            {
                EquipmentTagAndPositionNew c = (EquipmentTagAndPositionNew)value;
               
                // Writes the four parts ConvertFrom expects, with the spacing number in the
                // invariant culture followed by a space and the unit's short name. ConvertFrom
                // splits that last part at the space.
                return c.EquipmentTag.ToString() + ", " + c.Position.ToString() + ", " + c.BorderShape.ToString() + ", " + c.TagSpacing.Value.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + MeasurementUnit.UnitTypeShortName(c.TagSpacing.UnitType);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
