/*
 * Kinds of change a Delta can describe; None means both instances exist and the caller reported no
 * change.
 */
namespace CyroRex.Portos.Link.Infrastructure.Models.Synchronization
{
    public enum DeltaState
    {
        None,
        Creation,
        Update,
        Deletion,
    }
}
