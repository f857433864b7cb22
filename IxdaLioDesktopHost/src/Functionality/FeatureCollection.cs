using System;
using System.Collections;
using System.ComponentModel;

namespace IxdaLio.DesktopHost.Functionality
{
    /// <summary>
    /// Feature Collection class.
    /// </summary>
    [Description("Feature Collection class.")]
    public sealed class FeatureCollection : CollectionBase, ICloneable
    {
        #region Methods ----------

        /// <summary>
        /// Adds a feature to the collection.
        /// </summary>
        [Description("Adds a feature to the collection.")]
        public int Add(Feature feature)
        {
            // No name check is made here; name uniqueness is only kept by the callers in
            // ApplicationFunctionality.
            return List.Add(feature);
        }

        /// <summary>
        /// Clones this object.
        /// </summary>
        [Description("Clones this object.")]
        public object Clone()
        {
            // Each feature is cloned, so the copy shares no Feature objects with this collection.
            FeatureCollection features = new FeatureCollection();
            foreach(Feature feature in List)
            {
                features.Add(feature.Clone() as Feature);
            }

            return (features);
        }

        /// <summary>
        /// Determines if a feature is in the collection.
        /// </summary>
        [Description("Determines if a feature is in the collection.")]
        public bool Contains(Feature feature)
        {
            // Compares object references, unlike the name-based overload.
            return List.Contains(feature);
        }

        /// <summary>
        /// Determines if a feature with the given name is in the collection.
        /// </summary>
        [Description("Determines if a feature with the given name is in the collection.")]
        public bool Contains(String name)
        {
            // Linear scan with an exact, case-sensitive name match.
            foreach (Feature feature in List)
            {
                if (feature.Name == name)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the index of the feature in the collection.
        /// </summary>
        [Description("Returns the index of the feature in the collection.")]
        public int IndexOf(Feature feature)
        {
            return List.IndexOf(feature);
        }

        /// <summary>
        /// Inserts a feature in the collection at a specified index.
        /// </summary>
        [Description("Inserts a feature in the collection at a specified index.")]
        public void Insert(int index, Feature feature)
        {
            List.Insert(index, feature);
        }

        /// <summary>
        /// Removes a feature from the collection.
        /// </summary>
        [Description("Removes a feature from the collection.")]
        public void Remove(Feature feature)
        {
            List.Remove(feature);
        }
        #endregion Methods

        #region Properties -------
        /// <summary>
        /// The Feature with the specified name.
        /// </summary>
        [Description("The Feature with the specified name.")]
        public Feature this[String name]
        {
            get
            {
                // Returns the first feature with a matching name and throws on a miss; call
                // Contains first to avoid the exception.
                foreach (Feature pipingSystemFeature in List)
                {
                    if (pipingSystemFeature.Name == name)
                    {
                        return (pipingSystemFeature);
                    }
                }

                throw new System.Exception("Collection does not contain a Feature with the given name");
            }
        }

        /// <summary>
        /// The Feature at a specified index.
        /// </summary>
        [Description("The Feature at a specified index.")]
        public Feature this[int index]
        {
            get
            {
                // Returns null for an entry that is not a Feature; an index out of range throws.
                return List[index] as Feature;
            }

            set
            {
                List[index] = value;
            }
        }
        #endregion Properties
    }
}
