/*
 * Direction and tag layout enums, each numbered from 1 and stored as short.
 */
namespace CycadProcessPFDLibrary
{
    public enum eDirectionLR : short
    {
       LeftToRight = 1,
       RightToLeft 
    }
}


namespace CycadProcessPFDLibrary
{
    public enum eEquipmentTagBorder : short
    {
        None = 1,
        Rectangle,
        RoundedRectangle
    }
}


namespace CycadProcessPFDLibrary
{
    public enum eEquipmentTagPosition : short
    {
        TopLeft = 1,
        TopCenter,
        TopRight,
        MiddleLeft,
        /// <summary>
        /// The explicit 6 leaves 5 unused, so BottomLeft is 7 and None is 10.
        /// </summary>
        MiddleRight = 6,
        BottomLeft,
        BottomCenter,
        BottomRight,
        None
    }
}
