/*
 * Represents a named document whose content is exposed as raw bytes for printing.
 */
namespace CyroRex.mPOS.Fiscals.Virtual.Services.Printing.Documents
{
    internal interface IDocument
    {
        string Name { get; }

        byte[] GetBytes();
    }
}
