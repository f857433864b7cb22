using System;
using System.ComponentModel;
using IxdaLio.Serialization;

namespace DorvoTec
{
    /// <summary>
    /// A value with its unit, both held as text, as the value-and-unit types of the property grid
    /// keep them. Each type names its value property (Length, Mass, ...) and gives its unit
    /// suggestions on its Unit property. Changes are reported to the parent element unless
    /// FromConvert is set; an unchanged text raises no events.
    /// </summary>
    [Serializable]
    public abstract class TextValueAndUnit : BaseValue, ICloneable, IInlineSerialization
    {
        private string valueText = "0.0";
        private string unit;
        private Guid objectId;
        private bool deserializing;
        private readonly string valueName;

        /// <param name="valueName">The name of the value property, used in the change events</param>
        /// <param name="unit">The default unit</param>
        protected TextValueAndUnit(string valueName, string unit)
        {
            this.valueName = valueName;
            this.unit = unit;
            this.objectId = Guid.NewGuid();
        }

        /// <summary>
        /// Deserialization: the fields keep their defaults until Deserialize runs.
        /// </summary>
        protected TextValueAndUnit(string valueName, string unit, StructuredDeserializationArchive archive)
        {
            this.valueName = valueName;
            this.unit = unit;
        }

        private void RaisePropertyChangingEvent(string name, bool fromConvert)
        {
            if (!fromConvert)
            {
                RaisePropertyChangingEvent(name);
            }
        }

        private void RaisePropertyChangedEvent(string name, bool fromConvert)
        {
            if (!fromConvert)
            {
                RaisePropertyChangedEvent(name);
            }
        }

        /// <summary>
        /// The value text; each type shows it under its own name.
        /// </summary>
        protected string ValueText
        {
            get
            {
                return valueText;
            }
            set
            {
                if (value != valueText)
                {
                    RaisePropertyChangingEvent(valueName, FromConvert);
                    valueText = value;
                    RaisePropertyChangedEvent(valueName, FromConvert);
                }
            }
        }

        public virtual string Unit
        {
            get
            {
                return unit;
            }
            set
            {
                if (value != unit)
                {
                    RaisePropertyChangingEvent("Unit", FromConvert);
                    unit = value;
                    RaisePropertyChangedEvent("Unit", FromConvert);
                }
            }
        }

        [Browsable(false)]
        public Guid ObjectId
        {
            get
            {
                return objectId;
            }
        }

        /// <summary>
        /// Writes the value text and then the unit text; Deserialize reads them in the same order.
        /// </summary>
        public void Serialize(StructuredSerializationArchive archive)
        {
            archive.WriteVersion(2, 0, 0, 0);
            archive.Write(valueText);
            archive.Write(unit);
        }

        public void Deserialize(StructuredDeserializationArchive archive)
        {
            archive.ReadVersion(2, 0, 0, 0);
            valueText = archive.ReadString();
            unit = archive.ReadString();
        }

        [Browsable(false)]
        public bool Deserializing
        {
            get { return deserializing; }
            set { deserializing = value; }
        }

        /// <summary>
        /// A shallow copy that keeps the same ObjectId.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
