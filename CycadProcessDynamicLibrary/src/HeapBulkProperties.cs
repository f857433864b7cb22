/*
 * Holds a heap's bulk material inputs: average density, bacterial retardation, porosity, solution
 * volume fraction, and vertical and horizontal diffusivity. These values move between a versioned
 * structured archive, a PropertyGrid and an XML parameter list. Serialize and Deserialize must
 * keep the same field order, because the archive is read back in the order it was written. Three
 * values are plain doubles; the rest are value-and-unit objects, which Clone shares between copies
 * rather than duplicating. HeapBulkPropertiesConverter shows the object in the grid as a fixed
 * label that expands into these properties.
 */
using System;
using System.Security.Permissions;
using System.Xml.Serialization;
using System.Xml;
using System.ComponentModel;

using IxdaLio.Serialization;
using DorvoTec;

namespace CycadProcessDynamicLibrary
{
    [Serializable]
    [TypeConverter(typeof(HeapBulkPropertiesConverter))]
    public class HeapBulkProperties : ICloneable, IInlineSerialization
    {

        /// <summary>
        /// Only the public constructor sets this. Serialize does not write it, and Clone copies it.
        /// </summary>
        private Guid objectId;
        private bool deserializing = false;
        private DensityAndUnit averageHeapDensity = new DensityAndUnit();
        /// <summary>
        /// This has no initializer, so it starts at 0.0, which the property's Description calls no
        /// retardation.
        /// </summary>
        private double bacterialRetardation;
        /// <summary>
        /// Because these are initializers, the defaults of 0.5 porosity and 0.1 solution volume
        /// fraction apply to both constructors.
        /// </summary>
        private double porosity = 0.5;
        private double solutionVolumeFraction = .1;
        private DiffusivityAndUnit verticalDiffusivity = new DiffusivityAndUnit();
        private DiffusivityAndUnit horizontalDiffusivity = new DiffusivityAndUnit();
        public HeapBulkProperties()
        {
            this.objectId = Guid.NewGuid();
        }

        /// <summary>
        /// The body is empty. The instance has new density and diffusivity objects, porosity 0.5
        /// and fraction 0.1, but no objectId until Deserialize fills the other fields.
        /// </summary>
        protected HeapBulkProperties(StructuredDeserializationArchive archive)
        {
        }
        public void Serialize(StructuredSerializationArchive archive)
        {
            // The layout is: the version, the density object, three doubles, then the two
            // diffusivity objects. Deserialize reads the same sequence, with ReadDouble matching
            // each double Write, so changing a type or position on one side misreads everything
            // after it.
            archive.WriteVersion(2, 0, 0, 0);
            archive.WriteObject(averageHeapDensity);
            archive.Write(bacterialRetardation);
            archive.Write(porosity);
            archive.Write(solutionVolumeFraction);
            archive.WriteObject(verticalDiffusivity);
            archive.WriteObject(horizontalDiffusivity);

        }
        public void Deserialize(StructuredDeserializationArchive archive)
        {
            archive.ReadVersion(2, 0, 0, 0);
            // If the object read is not a DensityAndUnit, `as` leaves the field null instead of
            // throwing.
            averageHeapDensity = archive.ReadObject() as DensityAndUnit;
            // The doubles come back in write order: retardation, then porosity, then solution
            // volume fraction.
            bacterialRetardation = archive.ReadDouble();
            porosity = archive.ReadDouble();
            solutionVolumeFraction = archive.ReadDouble();
            verticalDiffusivity = archive.ReadObject() as DiffusivityAndUnit;
            horizontalDiffusivity = archive.ReadObject() as DiffusivityAndUnit;
        }



        /// <summary>
        /// Browsable(false) keeps this flag out of the PropertyGrid.
        /// </summary>
        [Browsable(false)]
        public bool Deserializing
        {
            get { return deserializing; }
            set { this.deserializing = value; }
        }

        /// <summary>
        /// The clone method clones the heap bulk properties
        /// </summary>
        public object Clone()
        {
            // This is a shallow copy. The three doubles are copied by value, so changing the
            // clone's Porosity leaves the original alone. The density and diffusivity objects are
            // shared, so editing their contents changes both copies.
            return this.MemberwiseClone();
        }

        /// <summary>
        /// This returns the stored density object itself, so edits to its members reach this
        /// instance without going through the setter.
        /// </summary>
        [Category("Calculation"), Description("Average density of the heap."), CycadElement()]
        public DensityAndUnit AverageHeapDensity
        {
            get { return averageHeapDensity; }
            set
            {
                if (this.averageHeapDensity != value)
                {
                    this.averageHeapDensity = value;
                }
            }
        }

        /// <summary>
        /// The setter accepts any double. A value outside the 0 to 1 range named in the
        /// Description, such as 1.5, is stored unchanged.
        /// </summary>
        [Category("Bulk Properties"), Description("Sets the factor by how much the bacterial motility is retarded. 0 = no retardation, 1 = fully retarded, "), CycadElement]
        public double BacterialRetardation
        {
            get { return bacterialRetardation; }
            set
            {
                if (bacterialRetardation != value)
                {
                    this.bacterialRetardation = value;
                }
            }
        }

        /// <summary>
        /// Any double is stored as given. Only a value different from the current one replaces it.
        /// </summary>
        [Category("Bulk Properties"), Description("Sets the bulk porosity of the heap."), CycadElement()]
        public double Porosity
        {
            get { return porosity; }
            set
            {
                if (this.porosity != value)
                {
                    this.porosity = value;
                }
            }
        }
        [Category("Bulk Properties"), Description("Sets the bulk solution volume fraction in the heap."), CycadElement()]
        public double SolutionVolumeFraction
        {
            get { return solutionVolumeFraction; }
            set
            {
                if (this.solutionVolumeFraction != value)
                {
                    this.solutionVolumeFraction = value;
                }
            }
        }
        /// <summary>
        /// This returns the stored diffusivity object, so a caller can change its contents
        /// directly.
        /// </summary>
        [Category("Bulk Properties"), Description("The vertical diffusivity is a " +
            " proportionality factor for the mechanical disersion of the liquid phase in the vertical direction."),
            CycadElement]
        public DiffusivityAndUnit VerticalDiffusivity
        {
            get { return verticalDiffusivity; }
            set
            {
                if (this.verticalDiffusivity != value)
                {
                    this.verticalDiffusivity = value;
                }
            }
        }

        [Category("Bulk Properties"), Description("The horizontal diffusivity is a " +
            " proportionality factor for the mechanical disersion of the liquid phase in the horizontal direction."),
            CycadElement]
        public DiffusivityAndUnit HorizontalDiffusivity
        {
            get { return horizontalDiffusivity; }
            set
            {
                if (this.horizontalDiffusivity != value)
                {
                    this.horizontalDiffusivity = value;
                }
            }
        }
        public void XmlheapBulkProperties(XmlNode node, XmlDocument doc)
        {

            // The element comes from node.OwnerDocument, not from doc, so node must be attached to
            // a document.
            XmlElement bulkParameterLists = node.OwnerDocument.CreateElement("BulkParameterList");
            CycadXml cycadXml = new CycadXml();

            cycadXml.AppendXmlParameterNode(bulkParameterLists, "Average Heap Density", averageHeapDensity.Density, averageHeapDensity.Unit);
            // double.ToString() uses the current culture, so a porosity of 0.5 is written as "0,5"
            // under a culture with a comma decimal separator. The three plain doubles get an empty
            // unit.
            cycadXml.AppendXmlParameterNode(bulkParameterLists, "Bacterial Retardation", bacterialRetardation.ToString(), "");
            cycadXml.AppendXmlParameterNode(bulkParameterLists, "Porosity", porosity.ToString(), "");
            cycadXml.AppendXmlParameterNode(bulkParameterLists, "Solution Volume Fraction", solutionVolumeFraction.ToString(), "");
            // The diffusivity entries pass the stored value and unit strings through as they are.
            cycadXml.AppendXmlParameterNode(bulkParameterLists, "Vertical Diffusivity", verticalDiffusivity.Diffusivity, verticalDiffusivity.Unit);
            cycadXml.AppendXmlParameterNode(bulkParameterLists, "Horzontal Diffusivity", horizontalDiffusivity.Diffusivity, horizontalDiffusivity.Unit);
            // The list is attached only after all six entries are in place.
            node.AppendChild(bulkParameterLists);
        }
    }
    ///<summary>
    ///<c>
    ///class HeapBulkPropertiesConverter
    ///</c>
    ///This class implements a converter which is normally used with UI objects
    ///<para>
    ///The purpose of this converter is to convert a big object to a string indicating the availability of information
    ///</para>
    ///</summary>
    internal class HeapBulkPropertiesConverter : ExpandableObjectConverter
    {
        ///<summary>
        ///<c>
        /// public override object ConvertTo()
        ///</c>
        ///This function returns a string that will be shown in any PropertyGrid UI
        ///<para>
        ///<paramref name="ITypeDescriptorContext context"/> is the location object with which operations are being preformed
        ///</para>
        ///<para>
        ///<paramref name="CultureInfo culture"/>The culture to represent the string value.
        ///</para>
        ///<paramref name="object value"/>The object to convert.
        ///</para>
        ///<paramref name="Type destinationType"/>The destination Type.
        ///</para>
        ///<returns name="">
        ///Returns an object which is the destination type. 
        ///</returns>
        ///</summary>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // This returns the same label for every HeapBulkProperties instance. Other targets and
            // values fall through to ExpandableObjectConverter, which also supplies the expandable
            // child properties.
            if ((destinationType == typeof(string)) && (value is HeapBulkProperties))
            {
                return "Bulk Properties";
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
