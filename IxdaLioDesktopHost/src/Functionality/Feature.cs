using System;
using System.ComponentModel;

namespace IxdaLio.DesktopHost.Functionality
{
    /// <summary>
    /// Feature class.
    /// </summary>
    [Description("Feature class.")]
    public class Feature : ICloneable
    {
        /// <summary>
        /// The feature-enabled flag for the feature.
        /// </summary>
        [Description("The feature-enabled flag for the feature.")]
        private bool enabled = true;

        /// <summary>
        /// The name for the feature.
        /// </summary>
        [Description("The name for the feature.")]
        private String name = "";

        /// <summary>
        /// Constructor.
        /// </summary>
        [Description("Constructor.")]
        public Feature(String name)
        {
            // New features start enabled unless told otherwise, matching the default of unknown
            // features.
            this.name = name;
        }

        /// <summary>
        /// Returns a clone of this object.
        /// </summary>
        [Description("Clones this object.")]
        public Object Clone()
        {
            // Clone goes through the constructor and copies only the name and the enabled flag.
            Feature feature = new Feature(this.name);
            feature.enabled = this.Enabled;
            return (feature);
        }

        /// <summary>
        /// The feature-enabled flag for the feature.
        /// </summary>
        [Description("The feature-enabled flag for the feature.")]
        public bool Enabled
        {
            get
            {
                return enabled;
            }

            set
            {
                this.enabled = value;
            }
        }

        /// <summary>
        /// The name for the feature.
        /// </summary>
        [Description("The name for the feature.")]
        public String Name
        {
            get
            {
                return name;
            }

            set
            {
                this.name = value;
            }
        }
    }
}
