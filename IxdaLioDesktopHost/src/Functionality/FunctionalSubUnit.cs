using System;
using System.ComponentModel;
using System.Xml;
using IxdaLio.CycadDOM;

namespace IxdaLio.DesktopHost.Functionality
{
    /// <summary>
    /// Functional Sub Unit class.
    /// </summary>
    [Description("Functional Sub Unit class.")]
    public class FunctionalSubUnit : ICloneable
    {
        /// <summary>
        /// The collection of features for the functional sub unit.
        /// </summary>
        [Description("The collection of features for the functional sub unit.")]
        private FeatureCollection features;

        /// <summary>
        /// The name for the functional sub unit.
        /// </summary>
        [Description("The name for the functional sub unit.")]
        private String name = "";

        /// <summary>
        /// Constructor.
        /// </summary>
        [Description("Constructor.")]
        public FunctionalSubUnit(String name)
        {
            this.name = name;
            this.features = new FeatureCollection();
        }

        /// <summary>
        /// Returns a clone of this object.
        /// </summary>
        [Description("Clones this object.")]
        public Object Clone()
        {
            FunctionalSubUnit subUnit = new FunctionalSubUnit(this.Name);
            // The features are deep-cloned, so editing the copy leaves the original unchanged.
            subUnit.features = this.Features.Clone() as FeatureCollection;
            return (subUnit);
        }

        /// <summary>
        /// Loads the sub unit definition from the given sub unit XML node.
        /// </summary>
		[Description("Loads the sub unit definition from the given sub unit XML node.")]
        public void LoadFromSubUnitNode(XmlNode subUnitNode)
        {
            // Existing features are dropped first so loading replaces the contents rather than
            // merging them.
            this.features.Clear();
            foreach (XmlNode childNode in subUnitNode.ChildNodes)
            {
                // Only "Feature" elements count; any other child nodes are skipped.
                if (childNode.Name == "Feature")
                {
                    Feature feature = new Feature(childNode.Attributes["name"].Value);
                    // Both the name and the enabled attributes are required; Boolean.Parse accepts
                    // "True" or "False" in any case and throws on anything else.
                    feature.Enabled = Boolean.Parse(childNode.Attributes["enabled"].Value);
                    this.features.Add(feature);
                }
            }
        }
        /// <summary>
        /// Saves the sub unit definition to the given sub unit XML node.
        /// </summary>
		[Description("Saves the sub unit definition to the given sub unit XML node.")]
        public void SaveToSubUnitNode(XmlNode subUnitNode)
        {
            foreach (Feature feature in this.Features)
            {
                XmlNode featureNode = subUnitNode.OwnerDocument.CreateElement("Feature");
                XmlAttribute featureName = subUnitNode.OwnerDocument.CreateAttribute("name");
                featureName.Value = feature.Name;
                featureNode.Attributes.Append(featureName);
                XmlAttribute featureEnabled = subUnitNode.OwnerDocument.CreateAttribute("enabled");
                // bool.ToString writes "True" or "False", which Boolean.Parse reads back on load.
                featureEnabled.Value = feature.Enabled.ToString();
                featureNode.Attributes.Append(featureEnabled);
                subUnitNode.AppendChild(featureNode);
            }
        }

        /// <summary>
        /// The collection of features for this functional sub unit.
        /// </summary>
		[Description("The collection of features for this functional sub unit.")]
        public FeatureCollection Features
        {
            get
            {
                return this.features;
            }
        }

        /// <summary>
        /// The name for the functional sub unit.
        /// </summary>
		[Description("The name for the functional sub unit.")]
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
    }
}
