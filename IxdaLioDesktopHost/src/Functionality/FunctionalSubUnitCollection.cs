using System;
using System.Collections;
using System.ComponentModel;

namespace IxdaLio.DesktopHost.Functionality
{
    /// <summary>
    /// Functional Sub Unit Collection class.
    /// </summary>
    [Description("Functional Sub Unit Collection class.")]
    public sealed class FunctionalSubUnitCollection : CollectionBase, ICloneable
    {
        #region Methods ----------

        /// <summary>
        /// Adds a functional sub unit to the collection.
        /// </summary>
        [Description("Adds a functional sub unit to the collection.")]
        public int Add(FunctionalSubUnit functionalSubUnit)
        {
            // Duplicate names are not rejected here.
            return List.Add(functionalSubUnit);
        }
        
        /// <summary>
        /// Clones this object.
        /// </summary>
        [Description("Clones this object.")]
        public object Clone()
        {
            // Each sub unit is cloned, which in turn clones its features, giving a full deep copy.
            FunctionalSubUnitCollection subUnits = new FunctionalSubUnitCollection();
            foreach(FunctionalSubUnit subUnit in List)
            {
                subUnits.Add(subUnit.Clone() as FunctionalSubUnit);
            }

            return (subUnits);
        }
        
        /// <summary>
        /// Determines if a functional sub unit is in the collection.
        /// </summary>
        [Description("Determines if a functional sub unit is in the collection.")]
        public bool Contains(FunctionalSubUnit functionalSubUnit)
        {
            // Compares object references.
            return List.Contains(functionalSubUnit);
        }

        /// <summary>
        /// Determines if a functional sub unit unit with the given name is in the collection.
        /// </summary>
        [Description("Determines if a functional sub unit unit with the given name is in the collection.")]
        public bool Contains(String name)
        {
            // Exact, case-sensitive name match.
            foreach (FunctionalSubUnit functionalSubUnit in List)
            {
                if (functionalSubUnit.Name == name)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the index of the functional sub unit in the collection.
        /// </summary>
        [Description("Returns the index of the functional sub unit in the collection.")]
        public int IndexOf(FunctionalSubUnit functionalSubUnit)
        {
            return List.IndexOf(functionalSubUnit);
        }
        
        /// <summary>
        /// Inserts a functional sub unit in the collection at a specified index.
        /// </summary>
        [Description("Inserts a functional sub unit in the collection at a specified index.")]
        public void Insert(int index, FunctionalSubUnit functionalSubUnit)
        {
            List.Insert(index, functionalSubUnit);
        }
        
        /// <summary>
        /// Removes a functional sub unit from the collection.
        /// </summary>
        [Description("Removes a functional sub unit from the collection.")]
        public void Remove(FunctionalSubUnit functionalSubUnit)
        {
            List.Remove(functionalSubUnit);
        }
        #endregion Methods

        #region Properties -------
        /// <summary>
        /// The FunctionalSubUnit with the specified name.
        /// </summary>
        [Description("The FunctionalSubUnit with the specified name.")]
        public FunctionalSubUnit this[String name]
        {
            get
            {
                // First match wins; a miss throws, so check Contains before using this indexer.
                foreach (FunctionalSubUnit functionalSubUnit in List)
                {
                    if (functionalSubUnit.Name == name)
                    {
                        return (functionalSubUnit);
                    }
                }

                throw new System.Exception("Collection does not contain a FunctionalSubUnit with the given name");
            }
        }


        /// <summary>
        /// The FunctionalSubUnit at a specified index.
        /// </summary>
        [Description("The FunctionalSubUnit at a specified index.")]
        public FunctionalSubUnit this[int index]
        {
            get
            {
                // Returns null for a non-FunctionalSubUnit entry; an index out of range throws.
                return List[index] as FunctionalSubUnit;
            }

            set
            {
                List[index] = value;
            }
        }
        #endregion Properties
    }
}
