/*
 * Marks whether an operation creates or updates an entity.
 */
namespace CyroRex.Expose.Net
{
    public enum CreateUpdateAction
    {
        Create,
        Update
    }
}
