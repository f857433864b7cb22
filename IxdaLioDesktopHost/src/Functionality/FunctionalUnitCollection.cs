using System;
using System.Collections;
using System.ComponentModel;

namespace IxdaLio.DesktopHost.Functionality
{
    /// <summary>
    /// Function Unit Collection class.
    /// </summary>
    [Description("Function Unit Collection class.")]
    public sealed class FunctionalUnitCollection : CollectionBase, ICloneable
    {
        #region Methods ----------

        /// <summary>
        /// Adds a functional unit to the collection.
        /// </summary>
        [Description("Adds a functional unit to the collection.")]
        public int Add(FunctionalUnit functionUnit)
        {
            // No uniqueness check is made; AddUnit is the guard.
            return List.Add(functionUnit);
        }

        /// <summary>
        /// Clones this object.
        /// </summary>
        [Description("Clones this object.")]
        public object Clone()
        {
            // Deep copy all the way down to the features; UsePreset relies on this.
            FunctionalUnitCollection units = new FunctionalUnitCollection();
            foreach(FunctionalUnit unit in List)
            {
                units.Add(unit.Clone() as FunctionalUnit);
            }
            return (units);
        }

        /// <summary>
        /// Determines if a functional unit is in the collection.
        /// </summary>
        [Description("Determines if a functional unit is in the collection.")]
        public bool Contains(FunctionalUnit functionUnit)
        {
            // Compares object references.
            return List.Contains(functionUnit);
        }

        /// <summary>
        /// Determines if a functional unit with the given name is in the collection.
        /// </summary>
        [Description("Determines if a functional unit with the given name is in the collection.")]
        public bool Contains(String name)
        {
            // Exact, case-sensitive name match.
            foreach (FunctionalUnit functionUnit in List)
            {
                if (functionUnit.Name == name)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the index of the functional unit in the collection.
        /// </summary>
        [Description("Returns the index of the functional unit in the collection.")]
        public int IndexOf(FunctionalUnit functionUnit)
        {
            return List.IndexOf(functionUnit);
        }

        /// <summary>
        /// Inserts a functional unit in the collection at a specified index.
        /// </summary>
        [Description("Inserts a functional unit in the collection at a specified index.")]
        public void Insert(int index, FunctionalUnit functionUnit)
        {
            List.Insert(index, functionUnit);
        }

        /// <summary>
        /// Removes a functional unit from the collection.
        /// </summary>
        [Description("Removes a functional unit from the collection.")]
        public void Remove(FunctionalUnit functionUnit)
        {
            List.Remove(functionUnit);
        }
        #endregion Methods

        #region Properties -------

        /// <summary>
        /// The FunctionalUnit with the specified name.
        /// </summary>
        [Description("The FunctionalUnit with the specified name.")]
        public FunctionalUnit this[String name]
        {
            get
            {
                // First match wins; a miss throws.
                foreach (FunctionalUnit functionalUnit in List)
                {
                    if (functionalUnit.Name == name)
                    {
                        return (functionalUnit);
                    }
                }

                throw new System.Exception("Collection does not contain a FunctionalUnit with the given name");
            }
        }

        /// <summary>
        /// The FunctionalUnit at a specified index.
        /// </summary>
        [Description("The FunctionalUnit at a specified index.")]
        public FunctionalUnit this[int index]
        {
            get
            {
                // Returns null for a non-FunctionalUnit entry.
                return List[index] as FunctionalUnit;
            }

            set
            {
                List[index] = value;
            }
        }
        #endregion Properties
    }
}
