/*
 * True for Creation and Update, the two states whose delta carries a new instance.
 */
namespace CyroRex.Portos.Link.Business.Models.Synchronization
{
	public static class DeltaStateExtensions
	{
		public static bool IsCreateOrUpdate(this DeltaState self) =>
			self is DeltaState.Creation or DeltaState.Update;
	}
}
