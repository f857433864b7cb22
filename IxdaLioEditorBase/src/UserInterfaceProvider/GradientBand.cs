using System.Drawing;
using System.ComponentModel;

namespace IxdaLio.EditorBase.UserInterfaceProvider
{
    /// <summary>
    /// Gradient Band structure.
    /// </summary>
    [Description("Gradient Band structure.")]
    public struct GradientBand
    {
        /// <summary>
        /// The start location as a multiplier (0f to 1f).
        /// </summary>
        [Description("The start location as a multiplier (0f to 1f).")]
        public float Start;
        /// <summary>
        /// The start color of the gradient.
        /// </summary>
        [Description("The start color of the gradient.")]
        public Color StartColor;
        /// <summary>
        /// The end location as a multiplier (0f to 1f).
        /// </summary>
        [Description("The start location as a multiplier (0f to 1f).")]
        public float End;
        /// <summary>
        /// The end color of the gradient.
        /// </summary>
        [Description("The end color of the gradient.")]
        public Color EndColor;

        /// <summary>
        /// Constructor.
        /// </summary>
        [Description("Constructor.")]
        public GradientBand(float start, Color startColor, float end, Color endColor)
        {
            // All four fields must be assigned before a struct constructor returns; no range check
            // is made on Start or End here.
            this.Start = start;
            this.StartColor = startColor;
            // End is expected to be a multiplier from 0f to 1f, like Start; for example 0.5f marks
            // the halfway point of the painted area.
            this.End = end;
            this.EndColor = endColor;
        }
    }
}
