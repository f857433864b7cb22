using System;
using System.ComponentModel;
using System.Xml;
using IxdaLio.CycadDOM;

namespace IxdaLio.DesktopHost.Functionality
{
    /// <summary>
    /// Functional Unit class.
    /// </summary>
    [Description("Functional Unit class.")]
    public class FunctionalUnit : ICloneable
    {
        /// <summary>
        /// The collection of sub units for this functional unit.
        /// </summary>
        [Description("The collection of sub units for this functional unit.")]
        private FunctionalSubUnitCollection subUnits;

        /// <summary>
        /// The name for the functional unit.
        /// </summary>
        [Description("The name for the functional unit.")]
        private String name = "";

        /// <summary>
        /// Constructor.
        /// </summary>
        [Description("Constructor.")]
        public FunctionalUnit(String name)
        {
            this.name = name;
            this.subUnits = new FunctionalSubUnitCollection();
        }

        /// <summary>
        /// Clones this object.
        /// </summary>
        [Description("Clones this object.")]
        public object Clone()
        {
            FunctionalUnit unit = new FunctionalUnit(this.Name);
            // Sub units are deep-cloned, so the new unit shares nothing mutable with this one.
            unit.subUnits = SubUnits.Clone() as FunctionalSubUnitCollection;
            return (unit);
        }
        
        /// <summary>
        /// Loads the unit definition from the given unit XML node.
        /// </summary>
		[Description("Loads the unit definition from the given unit XML node.")]
        public void LoadFromUnitNode(XmlNode unitNode)
        {
            // Clears the existing sub units before reading, so loading replaces rather than
            // merges.
            this.subUnits.Clear();
            foreach (XmlNode childNode in unitNode.ChildNodes)
            {
                if (childNode.Name == "SubUnit")
                {
                    // Throws if a SubUnit element has no name attribute.
                    FunctionalSubUnit subUnit = new FunctionalSubUnit(childNode.Attributes["name"].Value);
                    subUnit.LoadFromSubUnitNode(childNode);
                    this.subUnits.Add(subUnit);
                }
            }
        }
        
        /// <summary>
        /// Saves the unit definition to the given unit XML node.
        /// </summary>
		[Description("Saves the unit definition to the given unit XML node.")]
        public void SaveToUnitNode(XmlNode unitNode)
        {
            foreach (FunctionalSubUnit subUnit in this.SubUnits)
            {
                // Writes the same "SubUnit" element name that loading looks for.
                XmlNode subUnitNode = unitNode.OwnerDocument.CreateElement("SubUnit");
                XmlAttribute subUnitName = unitNode.OwnerDocument.CreateAttribute("name");
                subUnitName.Value = subUnit.Name;
                subUnitNode.Attributes.Append(subUnitName);
                subUnit.SaveToSubUnitNode(subUnitNode);
                unitNode.AppendChild(subUnitNode);
            }
        }

        /// <summary>
        /// The name for the functional unit.
        /// </summary>
		[Description("The name for the functional unit.")]
        public String Name
        {
            get
            {
                return this.name;
            }

            set
            {
                this.name = value;
            }
        }

        /// <summary>
        /// The collection of sub units for this functional unit.
        /// </summary>
		[Description("The collection of sub units for this functional unit.")]
        public FunctionalSubUnitCollection SubUnits
        {
            get
            {
                return this.subUnits;
            }
        }
    }
}
