/*
 * Holds per-component breakage and selection functions plus one overall function, and moves them
 * through two paths: a versioned archive via Serialize and Deserialize, and an XML parameter list
 * via XMLWriteBreakageAndSelectionList. Serialize writes the count, then each function, then the
 * overall one, and Deserialize reads them back in that same order. Of wraps functions owned by a
 * mill, so edits made through the list reach the mill's own objects. The XML writer chooses which
 * functions to emit from the milling model it is given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxdaLio.Serialization;
using System.Xml;
using DorvoTec;

namespace DorvoTec
{
    /// <summary>
    /// Implements IInlineSerialization for archive round-trips and ICloneable for shallow copies.
    /// </summary>
    public class BreakageAndSelectionList : IInlineSerialization, ICloneable
    {
        /// <summary>
        /// Backing field for the Deserializing property, which is the only code here that touches
        /// it.
        /// </summary>
        private bool deserializing;
        private List<BreakageAndSelectionFunction> breakageFunctions = new List<BreakageAndSelectionFunction>();
        /// <summary>
        /// Starts as a fresh function so BreakageOverall is non-null on a new list; Deserialize and
        /// Of replace it.
        /// </summary>
        private BreakageAndSelectionFunction breakageOverall = new BreakageAndSelectionFunction();

        public BreakageAndSelectionList()
        {
        }

        /// <summary>
        /// The archive argument is not read, so fields keep their initialisers: an empty list and a
        /// default overall function.
        /// </summary>
        protected BreakageAndSelectionList(StructuredDeserializationArchive archive)
        {
        }

        public void Serialize(StructuredSerializationArchive archive)
        {
            // The version tag must match the one Deserialize checks, since both sides use 1, 0, 0,
            // 1.
            archive.WriteVersion(1, 0, 0, 1);
            // The count goes first so Deserialize knows how many functions to read before the
            // overall function.
            archive.Write(breakageFunctions.Count);
            for (int i = 0; i < breakageFunctions.Count; i++)
            {
                archive.WriteObject(breakageFunctions[i]);
            }
            archive.WriteObject(breakageOverall);
        }

        public void Deserialize(StructuredDeserializationArchive archive)
        {
            archive.ReadVersion(1, 0, 0, 1);
            // Reads the count, then that many functions, then the overall function, mirroring
            // Serialize.
            int count = archive.ReadInt32();

            for (int i = 0; i < count; i++)
            {
                // Appends to whatever breakageFunctions already holds; because of the as cast, an
                // object of another type is stored as null rather than throwing.
                breakageFunctions.Add(archive.ReadObject() as BreakageAndSelectionFunction);
            }
            breakageOverall = archive.ReadObject() as BreakageAndSelectionFunction;
        }

        public bool Deserializing
        {
            get { return deserializing; }
            set { deserializing = value; }
        }


        public object Clone()
        {
            // MemberwiseClone makes a shallow copy, so the clone shares the same List and function
            // objects, and edits through either one show in both.
            BreakageAndSelectionList breakagelist = MemberwiseClone() as BreakageAndSelectionList;
            return breakagelist;
        }


        /// <summary>
        /// A list over a mill's own functions (an ArrayList of BreakageAndSelectionFunction) and
        /// its overall function. The list shares the function objects, so their parameters are
        /// edited in place.
        /// </summary>
        public static BreakageAndSelectionList Of(System.Collections.ArrayList functions, BreakageAndSelectionFunction overall)
        {
            BreakageAndSelectionList list = new BreakageAndSelectionList();
            // foreach casts each ArrayList element to BreakageAndSelectionFunction, so an element
            // of any other type throws InvalidCastException.
            foreach (BreakageAndSelectionFunction function in functions)
            {
                list.BreakageFunctions.Add(function);
            }
            // The overall function is stored as given, including null.
            list.BreakageOverall = overall;
            return list;
        }

        public List<BreakageAndSelectionFunction> BreakageFunctions
        {
            get
            {
                return breakageFunctions;
            }
            set
            {
                breakageFunctions = value;
            }
        }


        public BreakageAndSelectionFunction BreakageOverall
        {
            get
            {
                return breakageOverall;
            }
            set
            {
                breakageOverall = value;
            }
        }

        /// <summary>
        /// Builds one BreakageParameterList element and appends it to prmList, which must belong to
        /// a document because its OwnerDocument creates the element. For any model other than the
        /// three handled below, nothing is appended.
        /// </summary>
        public void XMLWriteBreakageAndSelectionList(XmlNode prmList, eMillingModel millingModel)
        {
            int i = 0;
            XmlElement breakageList = prmList.OwnerDocument.CreateElement("BreakageParameterList");
            CycadXml myCycadXml = new CycadXml();

            // Individual model: one Component node per function, in list order, named after that
            // function's Component; an empty list still appends an empty BreakageParameterList.
            if (millingModel == eMillingModel.BreakageFunctionIndividual)
            {
                i = 0;
                for (; i < breakageFunctions.Count; i++)
                {
                    XmlNode parameterCpntNode = myCycadXml.AppendXmlNodeName(breakageList, "Component", breakageFunctions[i].Component);
                    myCycadXml.AppendXmlParameterNode(parameterCpntNode, "Function", breakageFunctions[i].FunctionName.ToString(), "");

                    myCycadXml.AppendXmlParameterNode(parameterCpntNode, "Match P80", breakageFunctions[i].MatchP80.ToString(), "");

                    myCycadXml.AppendXmlParameterNode(parameterCpntNode, "S1", breakageFunctions[i].ParameterS.ToString(), "");

                    myCycadXml.AppendXmlParameterNode(parameterCpntNode, "alpha", breakageFunctions[i].ParameterAlpha.ToString(), "");

                    myCycadXml.AppendXmlParameterNode(parameterCpntNode, "gamma1", breakageFunctions[i].ParameterGamma.ToString(), "");

                    myCycadXml.AppendXmlParameterNode(parameterCpntNode, "K", breakageFunctions[i].ParameterK.ToString(), "");

                    myCycadXml.AppendXmlParameterNode(parameterCpntNode, "n1", breakageFunctions[i].ParameterN1.ToString(), "");

                    myCycadXml.AppendXmlParameterNode(parameterCpntNode, "n2", breakageFunctions[i].ParameterN2.ToString(), "");

                    myCycadXml.AppendXmlParameterNode(parameterCpntNode, "n3", breakageFunctions[i].ParameterN3.ToString(), "");

                    myCycadXml.AppendXmlParameterNode(parameterCpntNode, "S2", breakageFunctions[i].ParameterS2.ToString(), "");

                    myCycadXml.AppendXmlParameterNode(parameterCpntNode, "alpha2", breakageFunctions[i].ParameterAlpha2.ToString(), "");

                    myCycadXml.AppendXmlParameterNode(parameterCpntNode, "gamma2", breakageFunctions[i].ParameterGamma2.ToString(), "");

                    myCycadXml.AppendXmlParameterNode(parameterCpntNode, "dcrit", breakageFunctions[i].ParameterDcrit.ToString(), "");

                    myCycadXml.AppendXmlParameterNode(parameterCpntNode, "Minimum Size", breakageFunctions[i].ParameterMinimumSize.ToString(), "");

                    // PebblePercentage is a string parsed with the current culture and scaled to a
                    // fraction, e.g. "25" gives 0.25. A non-numeric value throws, and the list
                    // element is then never appended, since that happens after the loop.
                    double pebbleFraction = Double.Parse(breakageFunctions[i].PebblePercentage) / 100;
                    myCycadXml.AppendXmlParameterNode(parameterCpntNode, "Pebble Fraction", pebbleFraction.ToString(), "");
                }
                prmList.AppendChild(breakageList);
            }
            else if (millingModel == eMillingModel.BreakageFunctionOverall || millingModel == eMillingModel.BreakageAndSelectionBasedOnBatchTesting)
            {
                // The overall and batch-testing models write a single Component named "Overall"
                // from breakageOverall, with the same parameter names as the individual case,
                // though S1 is written before Match P80 here.
                XmlNode breakageNode = myCycadXml.AppendXmlNodeName(breakageList, "Component", "Overall");
                myCycadXml.AppendXmlParameterNode(breakageNode, "Function", breakageOverall.FunctionName.ToString(), "");

                myCycadXml.AppendXmlParameterNode(breakageNode, "S1", breakageOverall.ParameterS.ToString(), "");

                myCycadXml.AppendXmlParameterNode(breakageNode, "Match P80", breakageOverall.MatchP80.ToString(), "");

                myCycadXml.AppendXmlParameterNode(breakageNode, "alpha", breakageOverall.ParameterAlpha.ToString(), "");

                myCycadXml.AppendXmlParameterNode(breakageNode, "gamma1", breakageOverall.ParameterGamma.ToString(), "");

                myCycadXml.AppendXmlParameterNode(breakageNode, "K", breakageOverall.ParameterK.ToString(), "");

                myCycadXml.AppendXmlParameterNode(breakageNode, "n1", breakageOverall.ParameterN1.ToString(), "");

                myCycadXml.AppendXmlParameterNode(breakageNode, "n2", breakageOverall.ParameterN2.ToString(), "");

                myCycadXml.AppendXmlParameterNode(breakageNode, "n3", breakageOverall.ParameterN3.ToString(), "");

                myCycadXml.AppendXmlParameterNode(breakageNode, "S2", breakageOverall.ParameterS2.ToString(), "");

                myCycadXml.AppendXmlParameterNode(breakageNode, "alpha2", breakageOverall.ParameterAlpha2.ToString(), "");

                myCycadXml.AppendXmlParameterNode(breakageNode, "gamma2", breakageOverall.ParameterGamma2.ToString(), "");

                myCycadXml.AppendXmlParameterNode(breakageNode, "dcrit", breakageOverall.ParameterDcrit.ToString(), "");

                myCycadXml.AppendXmlParameterNode(breakageNode, "Minimum Size", breakageOverall.ParameterMinimumSize.ToString(), "");

                // Same percentage-to-fraction conversion as above, e.g. "12.5" becomes 0.125.
                double pebbleFraction1 = Double.Parse(breakageOverall.PebblePercentage) / 100;
                myCycadXml.AppendXmlParameterNode(breakageNode, "Pebble Fraction", pebbleFraction1.ToString(), "");

                prmList.AppendChild(breakageList);
            }
        }

    }
}
