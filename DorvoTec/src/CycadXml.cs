/*
 * Helpers for reading and writing a simple child-element XML layout used for parameters, reactions
 * and curves. The readers look up a child by name with SelectSingleNode and fall back to an empty
 * string when it is absent. The writers create elements through the parent's OwnerDocument, fill
 * in named children and append the result to the parent. Each composite writer builds its element
 * fully before attaching it. The overloads that return the new element let callers nest further
 * children under it.
 */
using System;
using System.Xml;

namespace DorvoTec
{
    public class CycadXml
    {

        /// <summary>
        /// The name is evaluated as an XPath expression relative to node, so a plain name matches
        /// the first direct child with that tag. A missing child gives an empty string, not null.
        /// </summary>
        public string ReadXmlNode(XmlNode node, string name)
        {
            string value = "";
            XmlNode tempnode = node.SelectSingleNode(name);
            if (tempnode != null)
            {
                value = tempnode.InnerText;

            }
            return value;
        }

        /// <summary>
        /// A missing child leaves value empty, and Double.Parse then throws FormatException.
        /// Parsing uses the current culture, so text such as 1.5 is read differently where the
        /// decimal separator is a comma.
        /// </summary>
        public double ReadXmlNodeDouble(XmlNode node, string name)
        {
            string value = "";
            XmlNode tempnode = node.SelectSingleNode(name);
            if (tempnode != null)
            {
                value = tempnode.InnerText;

            }
            return System.Double.Parse(value);
        }

        /// <summary>
        /// Uses the same lookup as ReadXmlNodeDouble. A missing child, or text such as 3.0, makes
        /// Int32.Parse throw.
        /// </summary>
        public int ReadXmlNodeInt(XmlNode node, string name)
        {
            string value = "";
            XmlNode tempnode = node.SelectSingleNode(name);
            if (tempnode != null)
            {
                value = tempnode.InnerText;
            }
            return System.Int32.Parse(value);
        }

        /// <summary>
        /// Never throws on content. Only the exact text True gives true, so true, TRUE, 1 or a
        /// missing child all give false.
        /// </summary>
        public bool ReadXmlNodeBool(XmlNode node, string name)
        {
            bool value;
            string str = "";
            XmlNode tempnode = node.SelectSingleNode(name);
            if (tempnode != null)
            {
                str = tempnode.InnerText;
            }
            if (str == "True")
            {
                value = true;
            }
            else
            {
                value = false;
            }
            return value;
        }

        /// <summary>
        /// parent must belong to a document. An XmlDocument has a null OwnerDocument, so passing
        /// the document node itself fails. Returns the new empty element so callers can add
        /// children to it.
        /// </summary>
        public XmlNode AppendXmlNode(XmlNode parent, string name)
        {
            XmlElement element = parent.OwnerDocument.CreateElement(name);
            parent.AppendChild(element);
            return element;
        }
        /// <summary>
        /// Produces an element called name that holds a single Name child with value as its text,
        /// and returns the outer element.
        /// </summary>
        public XmlNode AppendXmlNodeName(XmlNode parent, string name, string value)
        {
            XmlElement element = parent.OwnerDocument.CreateElement(name);
            this.AppendXmlNode(element, "Name", value);
            parent.AppendChild(element);
            return element;
        }
        /// <summary>
        /// Leaf writer used by every composite method here. The text is set through InnerText, so
        /// XML special characters are escaped when the document is written out.
        /// </summary>
        public void AppendXmlNode(XmlNode parent, string name, string value)
        {
            XmlElement element = parent.OwnerDocument.CreateElement(name);
            element.InnerText = value;
            parent.AppendChild(element);
        }

        /// <summary>
        /// Writes a Parameter element with only a Value child. The Parameter overloads and variants
        /// below differ only in which named children they add, in the order shown.
        /// </summary>
        public void AppendXmlParameterNode(XmlNode parent, string value)
        {
            XmlElement element = parent.OwnerDocument.CreateElement("Parameter");
            this.AppendXmlNode(element, "Value", value);
            parent.AppendChild(element);
        }
        /// <summary>
        /// Name, Value and Unit are written in that order inside one Parameter element.
        /// </summary>
        public void AppendXmlParameterNode(XmlNode parent, string name, string value, string unit)
        {
            XmlElement element = parent.OwnerDocument.CreateElement("Parameter");
            this.AppendXmlNode(element, "Name", name);
            this.AppendXmlNode(element, "Value", value);
            this.AppendXmlNode(element, "Unit", unit);
            parent.AppendChild(element);
        }

        /// <summary>
        /// Arg1 and Arg2 follow Name and Value inside the same Parameter element.
        /// </summary>
        public void AppendXmlParameterNodeArgument(XmlNode parent, string name, string value, string arg1, string arg2)
        {
            XmlElement element = parent.OwnerDocument.CreateElement("Parameter");
            this.AppendXmlNode(element, "Name", name);
            this.AppendXmlNode(element, "Value", value);
            this.AppendXmlNode(element, "Arg1", arg1);
            this.AppendXmlNode(element, "Arg2", arg2);
            parent.AppendChild(element);
        }

        /// <summary>
        /// Writes one point as a Data element with X and Y children. The caller passes the values
        /// as text that it has already formatted.
        /// </summary>
        public void AppendXmlDataNode(XmlNode parent, string x, string y)
        {
            XmlElement element = parent.OwnerDocument.CreateElement("Data");
            this.AppendXmlNode(element, "X", x);
            this.AppendXmlNode(element, "Y", y);
            parent.AppendChild(element);
        }

        /// <summary>
        /// Adds a LiquidVolume child after Name, Value and Unit.
        /// </summary>
        public void AppendXmlParameterUtilNode(XmlNode parent, string name, string value, string unit, string liquid)
        {
            XmlElement element = parent.OwnerDocument.CreateElement("Parameter");
            this.AppendXmlNode(element, "Name", name);
            this.AppendXmlNode(element, "Value", value);
            this.AppendXmlNode(element, "Unit", unit);
            this.AppendXmlNode(element, "LiquidVolume", liquid);
            parent.AppendChild(element);
        }
        /// <summary>
        /// Adds a Switch child after Name, Value and Unit.
        /// </summary>
        public void AppendXmlParameterSwitchNode(XmlNode parent, string name, string value, string unit, string Switch)
        {
            XmlElement element = parent.OwnerDocument.CreateElement("Parameter");
            this.AppendXmlNode(element, "Name", name);
            this.AppendXmlNode(element, "Value", value);
            this.AppendXmlNode(element, "Unit", unit);
            this.AppendXmlNode(element, "Switch", Switch);
            parent.AppendChild(element);
        }

        /// <summary>
        /// Writes a Parameter element with Name and Value but no Unit child.
        /// </summary>
        public void AppendXmlParameterNode(XmlNode parent, string name, string value)
        {
            XmlElement element = parent.OwnerDocument.CreateElement("Parameter");
            this.AppendXmlNode(element, "Name", name);
            this.AppendXmlNode(element, "Value", value);
            parent.AppendChild(element);
        }

        /// <summary>
        /// Holds Start, End and Value, with no Name child.
        /// </summary>
        public void AppendXmlTimerParameterNode(XmlNode parent, string start,string end, string value)
        {
            XmlElement element = parent.OwnerDocument.CreateElement("Parameter");
            this.AppendXmlNode(element, "Start", start);
            this.AppendXmlNode(element, "End", end);
            this.AppendXmlNode(element, "Value", value);
            parent.AppendChild(element);
        }

        /// <summary>
        /// Returns the Reaction element so callers can append more children to it.
        /// </summary>
        public XmlNode AppendXmlReactionNode(XmlNode parent, string name, string value, string unit)
        {
            XmlElement element = parent.OwnerDocument.CreateElement("Reaction");
            this.AppendXmlNode(element, "Name", name);
            this.AppendXmlNode(element, "Value", value);
            this.AppendXmlNode(element, "Unit", unit);
            parent.AppendChild(element);
            return element;
        }

        /// <summary>
        /// Writes nine children: Name, Value, Unit, Reversible, ReactionType (taken from calctype),
        /// MaxConversion, Model, IsNegativeAllowed and InitialGuess.
        /// </summary>
        public XmlNode AppendXmlReactionModelNode(XmlNode parent, string name, string value, string unit,string reversible, string calctype, string maxconv, string model, string isNegativeAllowed, string initialGuess)
        {
            XmlElement element = parent.OwnerDocument.CreateElement("Reaction");
            this.AppendXmlNode(element, "Name", name);
            this.AppendXmlNode(element, "Value", value);
            this.AppendXmlNode(element, "Unit", unit);
            this.AppendXmlNode(element, "Reversible", reversible);
            this.AppendXmlNode(element, "ReactionType", calctype);
            this.AppendXmlNode(element, "MaxConversion", maxconv);
            this.AppendXmlNode(element, "Model", model);
            this.AppendXmlNode(element, "IsNegativeAllowed", isNegativeAllowed);
            this.AppendXmlNode(element, "InitialGuess", initialGuess);       
            parent.AppendChild(element);
            return element;
        }

        /// <summary>
        /// Writes the same nine children as the shorter overload, then adds Parameter1, Parameter2,
        /// Tmin and Tmax.
        /// </summary>
        public XmlNode AppendXmlReactionModelNode(XmlNode parent, string name, string value, string unit, string reversible, string calctype,
                                        string maxconv, string model, string isNegativeAllowed, string initialGuess, string parameter1, string parameter2, string tmin, string tmax )
        {
            XmlElement element = parent.OwnerDocument.CreateElement("Reaction");
            this.AppendXmlNode(element, "Name", name);
            this.AppendXmlNode(element, "Value", value);
            this.AppendXmlNode(element, "Unit", unit);
            this.AppendXmlNode(element, "Reversible", reversible);
            this.AppendXmlNode(element, "ReactionType", calctype);
            this.AppendXmlNode(element, "MaxConversion", maxconv);
            this.AppendXmlNode(element, "Model", model);
            this.AppendXmlNode(element, "IsNegativeAllowed", isNegativeAllowed);
            this.AppendXmlNode(element, "InitialGuess", initialGuess);
            this.AppendXmlNode(element, "Parameter1", parameter1);
            this.AppendXmlNode(element, "Parameter2", parameter2);
            this.AppendXmlNode(element, "Tmin", tmin);
            this.AppendXmlNode(element, "Tmax", tmax);
            parent.AppendChild(element);
            return element;
        }

        public XmlNode AppendXmlPartitionCurveNode(XmlNode parent, string name, string state, string typeOfPartitionCurve, string partitionCurveVariable)
        {
 // Here the curve type is stored under a child named Type.
 XmlElement element = parent.OwnerDocument.CreateElement("PartitionCurve");
            this.AppendXmlNode(element, "Name", name);
            this.AppendXmlNode(element, "State", state);
            this.AppendXmlNode(element, "Type", typeOfPartitionCurve);
            this.AppendXmlNode(element, "Variable", partitionCurveVariable);

            parent.AppendChild(element);
            return element;

        }

        public XmlNode AppendXmlGradationCurveNode(XmlNode parent, string name, string state, string typeOfGradationCurve, string gradationCurveVariable)
        {
            XmlElement element = parent.OwnerDocument.CreateElement("GradationCurve");
            this.AppendXmlNode(element, "Name", name);
            this.AppendXmlNode(element, "State", state);
            // The curve type argument is stored under a child named Origin, while
            // AppendXmlPartitionCurveNode uses Type, so readers must look for Origin here.
            this.AppendXmlNode(element, "Origin", typeOfGradationCurve);
            this.AppendXmlNode(element, "Variable", gradationCurveVariable);
            parent.AppendChild(element);
            return element;
        }


    }
}
