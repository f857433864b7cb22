/*
 * Tank bottom shapes, numbered from 1 and stored as short.
 */
namespace CycadProcessPFDLibrary
{
    public enum eTankBottom : short
    {
        Flat = 1,
        Conical,
        DeepCone
    }
}
