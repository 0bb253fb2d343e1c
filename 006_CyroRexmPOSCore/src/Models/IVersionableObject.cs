/*
 * Reads and writes an unsigned version number on an object through methods.
 */
namespace CyroRex.mPOS.Core.Models
{
    public interface IVersionableObject
    {
        uint GetVersion();

        void SetVersion(uint version);
    }
}
