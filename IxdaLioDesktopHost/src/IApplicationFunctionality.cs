using System;
using System.ComponentModel;

namespace IxdaLio.DesktopHost
{
    /// <summary>
    /// Application Functionality interface: the feature switches the desktop host queries.
    /// </summary>
    [Description("Application Functionality interface: the feature switches the desktop host queries.")]
    public interface IApplicationFunctionality
    {
        /// <summary>
        /// Determines if the given feature in the application functionality is enabled.
        /// </summary>
        [Description("Determines if the given feature in the application functionality is enabled.")]
        bool FeatureEnabled(String unitName, String subUnitName, String featureName);
    }
}
