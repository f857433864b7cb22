/*
 * Declares three enumerations: style modifiers grouped as text, fill, shadow and stroke settings;
 * three image export severity levels; and three image file formats, each tagged with a Description
 * attribute.
 */
using System.ComponentModel;
using System.Drawing;

namespace IxdaLio.DesktopHost
{
    /// <summary>
    /// Desktop Host Modifiers enumeration.
    /// </summary>
    [Description("Desktop Host Modifiers enumeration.")]
    public enum DesktopHostModifiers
    {
        /// <summary>
        /// Unknown is -1, so it never collides with the consecutive values 0 to 19 used by the real
        /// modifiers.
        /// </summary>
        Unknown = -1,
        TextBold = 0,
        TextItalics = 1, 
        TextUnderline = 2,
        TextHorizontalAlignment = 3,
        TextVerticalAlignment = 4,
        TextFontFace = 5,
        TextFontSize = 6,
        TextColor = 7,
        TextBackgroundColor = 8,

        /// <summary>
        /// Fill, shadow and stroke values continue the text numbering with no gap, so the whole set
        /// runs from 0 to 19.
        /// </summary>
        FillType = 9,
        FillColor = 10,
        FillEndColor = 11,
        FillGradientType = 12,
        FillHatchType = 13,
        DrawingShadowColor = 14,
        StrokeColor = 15, 
        StrokeStartCap = 16,
        StrokeEndCap = 17,
        StrokeDashType = 18,
        StrokeWeight = 19
    }

    /// <summary>
    /// ImageExportSeverityType enumeration.
    /// </summary>
    [Description("Image Export Severity Type enumeration.")]
    public enum ImageExportSeverityType
    {
        /// <summary>
        /// With no explicit values, Warning is 0, Error is 1 and Failure is 2, so numeric
        /// comparisons follow declaration order.
        /// </summary>
        Warning,
        Error,
        Failure
    }

    /// <summary>
    /// ExportFileType enumeration.
    /// </summary>
    [Description("Export File Type enumeration.")]
    public enum ExportFileType
    {
        /// <summary>
        /// Implicit values are Bmp 0, Jpeg 1 and Png 2, so reordering these members changes their
        /// numbers.
        /// </summary>
        [Description("Bitmap file.")]
        Bmp,
        [Description("JPEG file.")]
        Jpeg,
        [Description("PNG file.")]
        Png
    }
}
