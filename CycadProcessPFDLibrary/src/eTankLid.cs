/*
 * Tank lid styles: Open is 1 and Flat is 2.
 */
namespace CycadProcessPFDLibrary
{
    public enum eTankLid : short
    {
        Open = 1,
        Flat
    }
}
