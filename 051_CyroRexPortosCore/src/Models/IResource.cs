/*
 * Exposes a resource's id, name and optional ResourceInfo through methods.
 */
namespace CyroRex.Portos.Core.Models
{
    public interface IResource
    {
        string GetResourceId();
        string GetResourceName();
        ResourceInfo? GetResourceInfo();
    }
}
