/*
 * Cut mode; PaperCut sends 0 or 1 directly, or adds 'A' to give 65 or 66.
 */
namespace CyroRex.EscPos;

public enum PaperCutMode : byte
{
    FullCut = 0,
    PartialCut = 1
}
