using System;
using System.Collections;
using System.ComponentModel;
using System.Xml;
using IxdaLio.CycadDOM;

namespace IxdaLio.DesktopHost.Functionality
{
    /// <summary>
    /// Application Functionality class.
    /// </summary>
    public class ApplicationFunctionality : IApplicationFunctionality
    {
        /// <summary>
        /// The dictionary of presets for the application functionality.
        /// </summary>
        [Description("The dictionary of presets for the application functionality.")]
        private PresetDictionary presets = new PresetDictionary();

        /// <summary>
        /// The collection of functional units for the application functionality.
        /// </summary>
        [Description("The collection of functional units for the application functionality.")]
        private FunctionalUnitCollection units = new FunctionalUnitCollection();

        /// <summary>
        /// The dictionary of presets for the application functionality.
        /// </summary>
        [Description("he dictionary of presets for the application functionality.")]
        public PresetDictionary Presets
        {
            get
            {
                return this.presets;
            }
        }

        /// <summary>
        /// The collection of functional units for the application functionality.
        /// </summary>
        [Description("The collection of functional units for the application functionality.")]
        public FunctionalUnitCollection Units
        {
            get
            {
                return this.units;
            }
        }

        /// <summary>
        /// Adds the given feature to the application functionality.
        /// </summary>       
		[Description("Adds the given feature to the application functionality.")]
        public void AddFeature(String unitName, String subUnitName, String featureName, bool initiallyEnabled)
        {
            // A missing sub unit, and its unit if needed, is created on the fly, so callers never
            // have to build the hierarchy first; only a duplicate feature name under an existing
            // sub unit throws.
            if (ContainsSubUnit(unitName, subUnitName))
            {
                if (ContainsFeature(unitName, subUnitName, featureName))
                {
                    throw new System.Exception("Application functionality already contains this feature");
                }
            }
            else
            {
                AddSubUnit(unitName, subUnitName);
            }

            // The feature is looked up again by name after adding; if two features shared a name,
            // the first match would receive the enabled flag.
            this.Units[unitName].SubUnits[subUnitName].Features.Add(new Feature(featureName));
            this.Units[unitName].SubUnits[subUnitName].Features[featureName].Enabled = initiallyEnabled;
        }

        /// <summary>
        /// Adds the given functional sub unit to the application functionality.
        /// </summary>
		[Description("Adds the given functional sub unit to the application functionality.")]
        public void AddSubUnit(String unitName, String subUnitName)
        {
            // A missing unit is created first so the sub unit always has a parent; a duplicate sub
            // unit under an existing unit throws.
            if (ContainsUnit(unitName))
            {
                if (ContainsSubUnit(unitName, subUnitName))
                {
                    throw new System.Exception("Application functionality already contains this functional sub unit");
                }
            }
            else
            {
                AddUnit(unitName);
            }

            this.Units[unitName].SubUnits.Add(new FunctionalSubUnit(subUnitName));
        }

        /// <summary>
        /// Adds the given functional unit to the application functionality.
        /// </summary>
		[Description("Adds the given functional unit to the application functionality.")]
        public void AddUnit(String unitName)
        {
            // Unit names are kept unique here, since all lookups by name return the first match.
            if (ContainsUnit(unitName))
            {
                throw new System.Exception("Application functionality already contains this functional unit");
            }

            this.Units.Add(new FunctionalUnit(unitName));
        }

        /// <summary>
        /// Determines if the application functionality contains the given feature.
        /// </summary>
		[Description("Determines if the application functionality contains the given feature.")]
        public bool ContainsFeature(String unitName, String subUnitName, String featureName)
        {
            // Short-circuits so the name indexers, which throw on a miss, are never reached for an
            // absent unit or sub unit.
            if (!ContainsSubUnit(unitName, subUnitName))
            {
                return false;
            }

            return this.Units[unitName].SubUnits[subUnitName].Features.Contains(featureName);
        }

        /// <summary>
        /// Determines if the system contains the given preset.
        /// </summary>
		[Description("Determines if the system contains the given preset.")]
        public bool ContainsPreset(String presetName)
        {
            return this.Presets.Contains(presetName);
        }

        /// <summary>
        /// Determines if the application functionality contains the given functional unit and sub unit.
        /// </summary>
		[Description("Determines if the application functionality contains the given functional unit and sub unit.")]
        public bool ContainsSubUnit(String unitName, String subUnitName)
        {
            if (!ContainsUnit(unitName))
            {
                return false;
            }

            return this.Units[unitName].SubUnits.Contains(subUnitName);
        }

        /// <summary>
        /// Determines if the application functionality contains the given functional unit.
        /// </summary>
		[Description("Determines if the application functionality contains the given functional unit.")]
        public bool ContainsUnit(String unitName)
        {
            return this.Units.Contains(unitName);
        }

        /// <summary>
        /// Enables or disables the given feature in the application functionality.
        /// </summary>
		[Description("Enables or disables the given feature in the application functionality.")]
        public void EnableFeature(String unitName, String subUnitName, String featureName, bool enabled)
        {
            // Setting an unknown feature registers it with the requested state instead of failing.
            if (!ContainsFeature(unitName, subUnitName, featureName))
            {
                AddFeature(unitName, subUnitName, featureName, enabled);
                return;
            }

            this.Units[unitName].SubUnits[subUnitName].Features[featureName].Enabled = enabled;
        }

        /// <summary>
        /// Determines if the given feature in the application functionality is enabled.
        /// </summary>
		[Description("Determines if the given feature in the application functionality is enabled.")]
        public bool FeatureEnabled(String unitName, String subUnitName, String featureName)
        {
            // An unknown feature counts as enabled, so anything never registered stays available.
            if (!ContainsFeature(unitName, subUnitName, featureName))
            {
                return true;
            }

            return this.Units[unitName].SubUnits[subUnitName].Features[featureName].Enabled;
        }

        /// <summary>
        /// Loads the application functionality definitions from the given application functionality XML node.
        /// </summary>
		[Description("Loads the application functionality definitions from the given application functionality XML node.")]
        public void LoadFunctionalityDefinition(XmlNode applicationFunctionalityNode)
        {
            // Presets are cleared up front, but the current units are only replaced once a
            // "Current" preset is met; if none is found the method throws after the presets have
            // already been reloaded.
            bool currentPresetLoaded = false;
            this.Presets.Clear();
            foreach (XmlNode childNode in applicationFunctionalityNode.ChildNodes)
            {
                if (childNode.Name == "Preset")
                {
                    // Throws if a Preset element has no name attribute, because the indexer
                    // returns null.
                    String presetName = childNode.Attributes["name"].Value;
                    // The "Current" preset becomes the live units rather than a stored preset, so
                    // it is never listed in Presets and never clashes with a preset name.
                    if (presetName == "Current")
                    {
                        // A later "Current" node silently replaces an earlier one; only named
                        // presets are checked for duplicates.
                        this.units = LoadPreset(childNode);
                        currentPresetLoaded = true;
                        continue;
                    }

                    if (this.Presets.Contains(presetName))
                    {
                        throw new System.Exception("Duplicate preset name found");
                    }

                    FunctionalUnitCollection units = LoadPreset(childNode);
                    this.Presets.Add(presetName, units);
                }
            }

            if (currentPresetLoaded == false)
            {
                throw new System.Exception("Current preset node not found");
            }
        }

        /// <summary>
        /// Loads the preset functionality definitions from the given preset XML node.
        /// </summary>
		[Description("Loads the preset functionality definitions from the given preset XML node.")]
        public FunctionalUnitCollection LoadPreset(XmlNode presetNode)
        {
            FunctionalUnitCollection units = new FunctionalUnitCollection();
            foreach (XmlNode childNode in presetNode.ChildNodes)
            {
                // Child nodes other than "Unit" elements, such as comments or whitespace, are
                // skipped.
                if (childNode.Name == "Unit")
                {
                    // Throws if a Unit element has no name attribute.
                    FunctionalUnit unit = new FunctionalUnit(childNode.Attributes["name"].Value);
                    unit.LoadFromUnitNode(childNode);
                    units.Add(unit);
                }
            }

            return (units);
        }

        /// <summary>
        /// Saves the application functionality definitions from the given application functionality XML node.
        /// </summary>
		[Description("Saves the application functionality definitions from the given application functionality XML node.")]
        public void SaveFunctionalityDefinition(XmlNode applicationFunctionalityNode)
        {
            // Named presets are written first and "Current" last; loading accepts any order, so
            // this order is only for readability.
            foreach (DictionaryEntry pair in this.Presets)
            {
                // Nodes are created from the owner document so they can be appended to it; a node
                // from another document would be rejected on append.
                XmlNode presetNode = applicationFunctionalityNode.OwnerDocument.CreateElement("Preset");
                XmlAttribute presetName = applicationFunctionalityNode.OwnerDocument.CreateAttribute("name");
                presetName.Value = pair.Key as String;
                presetNode.Attributes.Append(presetName);
                SavePreset(presetNode, pair.Value as FunctionalUnitCollection);
                applicationFunctionalityNode.AppendChild(presetNode);
            }

            XmlNode currentNode = applicationFunctionalityNode.OwnerDocument.CreateElement("Preset");
            XmlAttribute currentName = applicationFunctionalityNode.OwnerDocument.CreateAttribute("name");
            currentName.Value = "Current";
            currentNode.Attributes.Append(currentName);
            // The live units are always written, so a saved definition always contains the
            // "Current" node that loading requires.
            SavePreset(currentNode, Units);
            applicationFunctionalityNode.AppendChild(currentNode);
        }

        /// <summary>
        /// Saves the preset functionality definitions to the given preset XML node.
        /// </summary>
		[Description("Saves the preset functionality definitions to the given preset XML node.")]
        public void SavePreset(XmlNode presetNode, FunctionalUnitCollection units)
        {
            foreach (FunctionalUnit unit in units)
            {
                XmlNode unitNode = presetNode.OwnerDocument.CreateElement("Unit");
                XmlAttribute unitName = presetNode.OwnerDocument.CreateAttribute("name");
                unitName.Value = unit.Name;
                unitNode.Attributes.Append(unitName);
                unit.SaveToUnitNode(unitNode);
                presetNode.AppendChild(unitNode);
            }
        }

        /// <summary>
        /// Replaces the current functional units with a copy of the given preset.
        /// </summary>
        public void UsePreset(String presetName)
        {
            if (ContainsPreset(presetName) == false)
            {
                throw new System.Exception("Preset does not exist");
            }

            // A deep copy is taken so later changes to the live features never alter the stored
            // preset.
            this.units = Presets[presetName].Clone() as FunctionalUnitCollection;
        }
    }
}
