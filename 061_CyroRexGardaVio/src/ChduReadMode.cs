/*
 * Read modes, header only or full block, each stored as an ASCII command byte.
 */
namespace CyroRex.GardaVio
{
    internal enum ChduReadMode
    {
        HeaderOnly = (byte) 'I',
        FullBlock = (byte) 'D'
    }
}
