/*
 * Holds the geometry of a heap (volume, area, height, width and length, each as a value-and-unit
 * object) together with the number of grid points along X, Y and Z used for the calculation. The
 * grid defaults to 20 by 1 by 1. Values flow through three routes: a versioned structured archive
 * written and read in one fixed order, a PropertyGrid through the attributed properties and
 * HeapDimensionsConverter, and an XML parameter list built by XmlHeapDimensions. Clone makes a
 * shallow copy, so copies share the measurement objects but not the grid counts.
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
    [TypeConverter(typeof(HeapDimensionsConverter))]
    public class HeapDimensions : ICloneable, IInlineSerialization
    {
        /// <summary>
        /// Only the public constructor assigns this. The archive does not carry it, and Clone
        /// copies it.
        /// </summary>
        private Guid objectId;
        private bool deserializing = false;
        private VolumeAndUnit volume = new VolumeAndUnit();
        private AreaAndUnit area = new AreaAndUnit();
        private LengthAndUnit height = new LengthAndUnit();
        private LengthAndUnit width = new LengthAndUnit();
        private LengthAndUnit length = new LengthAndUnit();
        /// <summary>
        /// These are initializers, so every instance, from either constructor, starts with a 20 by
        /// 1 by 1 grid, which is 20 points in total.
        /// </summary>
        private int gridPointsX = 20;
        private int gridPointsY = 1;
        private int gridPointsZ = 1;


        public HeapDimensions()
        {
            this.objectId = Guid.NewGuid();
        }

        /// <summary>
        /// The body is empty. The measurement objects are new and the grid is 20 by 1 by 1 until
        /// Deserialize overwrites them.
        /// </summary>
        protected HeapDimensions(StructuredDeserializationArchive archive)
        {
        }
        public void Serialize(StructuredSerializationArchive archive)
        {
            // The layout is: the version, the five measurement objects in the order volume, area,
            // height, width, length, then the three grid counts. Deserialize must read exactly
            // this sequence.
            archive.WriteVersion(2, 0, 0, 0);
            archive.WriteObject(volume);
            archive.WriteObject(area);
            archive.WriteObject(height);
            archive.WriteObject(width);
            archive.WriteObject(length);
            // The grid counts are written as Int32, which the ReadInt32 calls in Deserialize
            // match.
            archive.Write(gridPointsX);
            archive.Write(gridPointsY);
            archive.Write(gridPointsZ);
        }
        public void Deserialize(StructuredDeserializationArchive archive)
        {
            archive.ReadVersion(2, 0, 0, 0);
            // If an object of another type is read, `as` leaves the field null instead of
            // throwing.
            volume = archive.ReadObject() as VolumeAndUnit;
            area = archive.ReadObject() as AreaAndUnit;
            height = archive.ReadObject() as LengthAndUnit;
            width = archive.ReadObject() as LengthAndUnit;
            length = archive.ReadObject() as LengthAndUnit;
            // The counts are read in the same X, Y, Z order they were written. If the two sides
            // differed, a 20, 1, 1 grid could come back as 1, 20, 1.
            gridPointsX = archive.ReadInt32();
            gridPointsY = archive.ReadInt32();
            gridPointsZ = archive.ReadInt32();
        }


        /// <summary>
        /// Browsable(false) hides this flag from the PropertyGrid.
        /// </summary>
        [Browsable(false)]
        public bool Deserializing
        {
            get { return deserializing; }
            set { this.deserializing = value; }
        }
        /// <summary>
        /// The clone method clones the heap dimensions
        /// </summary>
        public object Clone()
        {
            // This is a shallow copy. The clone gets its own grid counts but shares the volume,
            // area and length objects with the original, so editing their contents affects both
            // copies.
            return this.MemberwiseClone();
        }

        /// <summary>
        /// This returns the stored object itself, so changes to its members bypass the setter.
        /// </summary>
        [Category("Calculation"), Description("Volume of the heap."), CycadElement()]
        public VolumeAndUnit Volume
        {
            get { return volume; }
            set
            {
                if (this.volume != value)
                {
                    this.volume = value;
                }
            }
        }

        [Category("Calculation"), Description("Area of the heap under irrigation."), CycadElement()]
        public AreaAndUnit Area
        {
            get { return area; }
            set
            {
                if (this.area != value)
                {
                    this.area = value;
                }
            }
        }

        /// <summary>
        /// HeapHeight, HeapWidth and HeapLength expose the fields height, width and length. The XML
        /// writer below reads those fields directly.
        /// </summary>
        [Category("Calculation"), Description("Height of the heap under irrigation."), CycadElement()]
        public LengthAndUnit HeapHeight
        {
            get { return height; }
            set
            {
                if (this.height != value)
                {
                    this.height = value;
                }
            }
        }

        [Category("Calculation"), Description("Width of the heap under irrigation."), CycadElement()]
        public LengthAndUnit HeapWidth
        {
            get { return width; }
            set
            {
                if (this.width != value)
                {
                    this.width = value;
                }
            }
        }

        [Category("Calculation"), Description("Length of the heap under irrigation."), CycadElement()]
        public LengthAndUnit HeapLength
        {
            get { return length; }
            set
            {
                if (this.length != value)
                {
                    this.length = value;
                }
            }
        }
        /// <summary>
        /// The setter accepts any int, including zero or negative counts, and stores it only when
        /// it differs from the current value.
        /// </summary>
        [Category("Calculation"), Description("Sets the number of grid points in the X direction for the heap calcualtion."), CycadElement]
        public int GridPointsX
        {
            get { return gridPointsX; }
            set
            {
                if (gridPointsX != value)
                {
                    this.gridPointsX = value;
                }
            }
        }
        [Category("Calculation"), Description("Sets the number of grid points in the Y direction for the heap calcualtion."), CycadElement]
        public int GridPointsY
        {
            get { return gridPointsY; }
            set
            {
                if (gridPointsY != value)
                {
                    this.gridPointsY = value;
                }
            }
        }
        [Category("Calculation"), Description("Sets the number of grid points in the Z direction for the heap calcualtion."), CycadElement]
        public int GridPointsZ
        {
            get { return gridPointsZ; }
            set
            {
                if (gridPointsZ != value)
                {
                    this.gridPointsZ = value;
                }
            }
        }
        public void XmlHeapDimensions(XmlNode node, XmlDocument doc)
        {

            // The element is built from node.OwnerDocument, not from doc, so node must belong to a
            // document.
            XmlElement dimensionsParameterList = node.OwnerDocument.CreateElement("DimensionsParameterList");
            CycadXml cycadXml = new CycadXml();

            // Volume is read through its property, which returns the same object as the field. It
            // goes to AppendXmlParameterUtilNode, which also receives VolumeLiquid; every other
            // entry uses AppendXmlParameterNode with only a value and a unit.
            cycadXml.AppendXmlParameterUtilNode(dimensionsParameterList, "Volume", Volume.Volume, Volume.Unit, Volume.VolumeLiquid);
            cycadXml.AppendXmlParameterNode(dimensionsParameterList, "Height", height.Length, height.Unit);
            cycadXml.AppendXmlParameterNode(dimensionsParameterList, "Width", width.Length, width.Unit);
            cycadXml.AppendXmlParameterNode(dimensionsParameterList, "Length", length.Length, length.Unit);
            // The grid counts are written as plain integer text with an empty unit; for example,
            // the default X count becomes "20".
            cycadXml.AppendXmlParameterNode(dimensionsParameterList, "X Grid Number", gridPointsX.ToString(), "");
            cycadXml.AppendXmlParameterNode(dimensionsParameterList, "Y Grid Number", gridPointsY.ToString(), "");
            cycadXml.AppendXmlParameterNode(dimensionsParameterList, "Z Grid Number", gridPointsZ.ToString(), "");
            // The list is attached to node after all seven entries have been added.
            node.AppendChild(dimensionsParameterList);
        }

    }
    ///<summary>
    ///<c>
    ///class HeapDimensionsConverter
    ///</c>
    ///This class implements a converter which is normally used with UI objects
    ///<para>
    ///The purpose of this converter is to convert a big object to a string indicating the availability of information
    ///</para>
    ///</summary>
    internal class HeapDimensionsConverter : ExpandableObjectConverter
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
            // The fixed label is returned only when converting a HeapDimensions instance to
            // string. Everything else, including the expandable property list, comes from
            // ExpandableObjectConverter.
            if ((destinationType == typeof(string)) && (value is HeapDimensions))
            {
                return "Heap Dimensions";
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
