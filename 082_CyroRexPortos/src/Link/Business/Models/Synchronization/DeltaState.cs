/*
 * None means the change flag was false, so the new model matches the original.
 */
namespace CyroRex.Portos.Link.Business.Models.Synchronization
{
	public enum DeltaState
	{
		None,
		Creation,
		Update,
		Deletion,
	}
}
