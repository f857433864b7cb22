/*
 * Holds a model name, a model type and an add-to-tag flag as one editable value, with a converter
 * that shows and parses it in a property grid as "model, type". Setters raise change events
 * through the base class unless FromConvert is set, as the converter does while filling a new
 * object. Serialize and Deserialize write and read the three fields in one fixed order under
 * version 2.0.0.2.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Security.Permissions;

using IxdaLio.Serialization;

using System.Drawing.Design;
using IxdaLio;
using IxdaLio.CycadDOM;
using IxdaLio.CycadDOM.Design;
using System.Drawing.Text;


namespace DorvoTec
{
    [TypeConverter(typeof(ModelTextConverterNew))]
    public class ModelText : BaseValue, ICloneable, IInlineSerialization
    {


        #region convert
        /// <summary>
        /// Every setter routes through here with this.FromConvert, so converter-built objects are
        /// filled without events.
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
        public string Model
        {
            get
            {
                return modelText;
            }
            set
            {
                if (value != modelText)
                {
                    // Listeners receive "ModelText" as the property name for this setter, not
                    // "Model".
                    this.RaisePropertyChangingEvent("ModelText", this.FromConvert);

                    modelText = value;
                    this.RaisePropertyChangedEvent("ModelText", this.FromConvert);
                }
            }
        }
        public string ModelType
        {
            get
            {
                return modelType;
            }
            set
            {
                if (value != modelType)
                {
                    this.RaisePropertyChangingEvent("ModelType", this.FromConvert);

                    modelType = value;
                    this.RaisePropertyChangedEvent("ModelType", this.FromConvert);
                }
            }

        }
        public bool AddToTag
        {
            get
            {
                return addToTag;
            }
            set
            {
                if (value != addToTag)
                {
                    this.RaisePropertyChangingEvent("AddToTag", this.FromConvert);

                    addToTag = value;
                    this.RaisePropertyChangedEvent("AddToTag", this.FromConvert);
                }
            }

        }

        private string modelText = "";
        private string modelType = "";
        private bool addToTag;
        #endregion

        private System.Guid objectId;

        public ModelText()
            : base()
        {
            // Clone copies this field, so copies share their source's ObjectId.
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
        /// Reads nothing from the archive and leaves objectId unassigned; Deserialize fills the
        /// three fields afterwards.
        /// </summary>
        protected ModelText(StructuredDeserializationArchive archive)
        {
        }
        public void Serialize(StructuredSerializationArchive archive)
        {
            archive.WriteVersion(2, 0, 0, 2);
            archive.Write(this.modelText);
            archive.Write(this.modelType);
            archive.Write(this.addToTag);
        }

        public void Deserialize(StructuredDeserializationArchive archive)
        {
            // The returned version is not used, since only one layout exists. Any change to what
            // Serialize writes has to be mirrored here in the same order.
            archive.ReadVersion(2, 0, 0, 2);
            this.modelText = archive.ReadString();
            this.modelType = archive.ReadString();
            this.addToTag = archive.ReadBoolean();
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
            // Every field declared in this class is a string, a bool or a Guid, so the memberwise
            // copy needs no further cloning of them.
            ModelText output = this.MemberwiseClone() as ModelText;

            return output;
        }
        #endregion
    }

    /// <summary>
    /// Converts between ModelText and "model, type" text. ExpandableObjectConverter also lets the
    /// grid expand the value into its properties.
    /// </summary>
    class ModelTextConverterNew : ExpandableObjectConverter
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

                    // Splits at the first comma only: "XR-200, Heavy duty, v2" gives model
                    // "XR-200" and type "Heavy duty, v2". With no comma, the whole text is the
                    // model and the type stays empty.
                    if (Position != -1)
                    {
                        strDesc = ((string)value).Substring(0, Position);
                        nhLength = (((string)value).Length - 1) - Position;
                        strPump = ((string)value).Substring(Position + 1, nhLength);
                    }
                    else
                    {
                        strDesc = ((string)value);
                    }

                    ModelText Model = new ModelText();

                    // Set before the setters so they run silently, and reset before the return.
                    Model.FromConvert = true;
                    // A null context throws here and ends in the ArgumentException below, as does
                    // any other exception in the try.
                    if (context.Instance is Custom2DElement)
                    {
                        Model.Parent = (Element)context.Instance;
                    }

                    Model.Model = strDesc.Trim();
                    if (strPump != "")
                    {
                        Model.ModelType = strPump.Trim();
                    }
                   

                    Model.FromConvert = false;
                    return Model;
                }
                catch
                {
                    // Fall through
                }
                throw new ArgumentException("Cannot convert '" + (string)value + "' to type Model");
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is ModelText)
            {
                ModelText c = (ModelText)value;

                // The output round-trips through ConvertFrom as long as the model text contains no
                // comma.
                return c.Model.ToString() + ", " + c.ModelType.ToString();
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
