/*
 * Exposes an integer version through a single GetVersion method.
 */
namespace CyroRex.Portos.Core.Models
{
    public interface IVersionedObject
    {
        int GetVersion();
    }
}
