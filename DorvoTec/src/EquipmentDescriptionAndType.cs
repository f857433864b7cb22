/*
 * Holds an equipment description, an equipment type, a flag and a nested ModelText as one editable
 * value, with a converter that shows and edits it in a property grid as a single "description,
 * type" string. Setters raise change events through the base class unless FromConvert is set,
 * which the converter does while it fills a fresh object. Serialize and Deserialize write and read
 * the fields in one fixed order under a version stamp, so the two must change together. Clone
 * copies the object and gives the copy its own ModelText.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Security.Permissions;

using IxdaLio.Serialization;

using System.Drawing.Design;
using System.Drawing.Text;
using IxdaLio;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Design;

namespace DorvoTec
{
    [TypeConverter(typeof(EquipmentDescriptionConverterNew))]
    public class EquipmentDescriptionAndTypeNew : BaseValue, ICloneable, IInlineSerialization
    {
        #region convert
        /// <summary>
        /// Forwards to the base one-argument event only when the change does not come from the
        /// converter. Every setter below passes this.FromConvert here, so a converter-built object
        /// fills its fields without firing events.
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

        [Editor(typeof(MultilineTextEditor), typeof(UITypeEditor))] 
        public string EquipmentDescription
        {
            get
            {
                return equipmentDescription;
            }
            set
            {
                if (value != equipmentDescription)
                {
                    this.RaisePropertyChangingEvent("EquipmentDescription", this.FromConvert);

                    equipmentDescription = value;
                    this.RaisePropertyChangedEvent("EquipmentDescription", this.FromConvert);
                }
            }
        }
        public string EquipmentType
        {
            get
            {
                return equipmentType;
            }
            set
            {
                if (value != equipmentType)
                {
                    this.RaisePropertyChangingEvent("EquipmentType", this.FromConvert);

                    equipmentType = value;
                    this.RaisePropertyChangedEvent("EquipmentType", this.FromConvert);
                }
            }
            
        }
        public bool AddDescriptionToTag
        {
            get
            {
                return addDescriptionToTag;
            }
            set
            {
                if (value != addDescriptionToTag)
                {
                    this.RaisePropertyChangingEvent("AddDescriptionToTag", this.FromConvert);

                    addDescriptionToTag = value;
                    this.RaisePropertyChangedEvent("AddDescriptionToTag", this.FromConvert);
                }
            }

        }
        [Description("The equipment number or tag.")]
        [HookableAttribute(true)]
        [RecordableAttribute(true)]
        [InvalidateOnChangedAttribute(true)]
        [CycadElement]
        [RefreshProperties(RefreshProperties.All)]
        public virtual ModelText Model
        {
            get
            {
                return modelText;
            }
            set
            {
                if (value != modelText)
                {
                    this.RaisePropertyChangingEvent("Model", this.FromConvert);

                    modelText = value;
                    this.RaisePropertyChangedEvent("Model", this.FromConvert);
                }
            }
        }


        private string equipmentDescription = "";
        private string equipmentType = "";
        private bool addDescriptionToTag;
        private ModelText modelText  = new ModelText();

        #endregion

        private System.Guid objectId;


        public EquipmentDescriptionAndTypeNew()
            : base()
        {
            // Clone copies this field with the rest, so a clone keeps its source's ObjectId.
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
        /// Reads nothing from the archive and does not assign objectId; field initializers supply
        /// defaults until Deserialize overwrites them.
        /// </summary>
        protected EquipmentDescriptionAndTypeNew(StructuredDeserializationArchive archive)
        {
        }

        public void Serialize(StructuredSerializationArchive archive)
        {
            archive.WriteVersion(2, 0, 0, 3);

            // The plain fields go out in the same order Deserialize reads them back; reordering
            // one side alone misaligns every later read.
            archive.Write(this.equipmentDescription);
            archive.Write(this.equipmentType);
            archive.Write(this.AddDescriptionToTag);
            archive.WriteObject(this.modelText);
        }

        public void Deserialize(StructuredDeserializationArchive archive)
        {
            int version = archive.ReadVersion(2, 0, 0, 3);
            this.equipmentDescription = archive.ReadString();
            this.equipmentType = archive.ReadString();
            this.addDescriptionToTag = archive.ReadBoolean();
            if (version > DottedVersion.BuildVersion(2, 0, 0, 2))
            {
                this.modelText = archive.ReadObject() as ModelText;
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
            EquipmentDescriptionAndTypeNew eqDescrip = this.MemberwiseClone() as EquipmentDescriptionAndTypeNew;
            // MemberwiseClone copies only the reference, so without this line both objects would
            // share one ModelText and an edit through either would show in both.
            eqDescrip.modelText = (ModelText)this.modelText.Clone();
            return eqDescrip;
        }
        #endregion
    }

    class EquipmentDescriptionConverterNew : ExpandableObjectConverter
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
                    string[] tempString = new string[2] { "", "" };
                    string[] s = ((string)value).Split(',');
                    int Position = ((string)value).IndexOf(',');
                    string strPump = "";
                    int nhLength = 0;
                    string strDesc = "";

                    // Only the first comma separates the parts: "Pump P-1, Centrifugal, 2 stage"
                    // gives description "Pump P-1" and type "Centrifugal, 2 stage" after trimming.
                    // With no comma, the whole string is the description and the type stays empty.
                    if (Position != -1)
                    {
                        strDesc = ((string)value).Substring(0, Position);
                        // Takes everything after the comma. For "A,B" (length 3, comma at index 1)
                        // the length is 3 - 1 - 1 = 1, giving "B".
                        nhLength = (((string)value).Length - 1) - Position;
                        strPump = ((string)value).Substring(Position + 1, nhLength);
                    }
                    else
                    {
                        strDesc = ((string)value);
                    }

                    EquipmentDescriptionAndTypeNew EquipmentDescription = new EquipmentDescriptionAndTypeNew();

                    // Set before any property assignment so the setters fill the new object
                    // silently, and reset just before returning.
                    EquipmentDescription.FromConvert = true;
                    // A null context throws here and ends in the ArgumentException below.
                    if (context.Instance is Custom2DElement)
                    {
                        EquipmentDescription.Parent = (Element)context.Instance;
                    }

                    EquipmentDescription.EquipmentDescription = strDesc.Trim();
                    if (strPump != "")
                    {
                        EquipmentDescription.EquipmentType = strPump.Trim();
                    }
                    

                    EquipmentDescription.FromConvert = false;
                    return EquipmentDescription;
                }
                catch
                {
                    // Fall through
                }
                // Reached only when something inside the try threw; every such exception is
                // reported as this ArgumentException naming the input.
                throw new ArgumentException("Cannot convert '" + (string)value + "' to type EquipmentDescriptionAndType");
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is EquipmentDescriptionAndTypeNew)
            {
                EquipmentDescriptionAndTypeNew c = (EquipmentDescriptionAndTypeNew)value;

                // ConvertFrom splits on the first comma, so this pair round-trips as long as the
                // description holds no comma.
                return c.EquipmentDescription.ToString() + ", " + c.EquipmentType.ToString() ;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
