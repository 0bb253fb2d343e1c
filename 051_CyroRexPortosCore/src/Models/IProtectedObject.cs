/*
 * Exposes the name of the owner of a protected object.
 */
namespace CyroRex.Portos.Core.Models
{
    public interface IProtectedObject
    {
        string OwnerName { get; }
    }
}
