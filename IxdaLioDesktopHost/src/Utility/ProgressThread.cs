using System.ComponentModel;

namespace IxdaLio.Utility
{
    /// <summary>
    /// Progress Thread class: the state of the progress form that long operations show on a
    /// thread of its own. While it is shown, the page viewer keeps its tool when it loses the
    /// focus to it.
    /// </summary>
    [Description("Progress Thread class: the state of the progress form that long operations show on a thread of its own.")]
    public static class ProgressThread
    {
        /// <summary>
        /// The flag telling that the progress form is shown.
        /// </summary>
        [Description("The flag telling that the progress form is shown.")]
        private static volatile bool progressFormVisible;

        /// <summary>
        /// The flag telling that the progress form is shown. No operation of the program shows
        /// one, so it stays false.
        /// </summary>
        [Description("The flag telling that the progress form is shown.")]
        public static bool ProgressFormVisible
        {
            get { return progressFormVisible; }
        }
    }
}
