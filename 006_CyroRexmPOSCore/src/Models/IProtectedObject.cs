/*
 * Exposes the name of an object's owner.
 */
namespace CyroRex.mPOS.Core.Models
{
    public interface IProtectedObject
    {
        string OwnerName { get; }
    }
}
