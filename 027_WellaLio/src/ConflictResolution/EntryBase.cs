/*
 * Empty abstract base that EntryHandle derives from; it holds no state.
 */
namespace ConflictResolution
{
	internal abstract class EntryBase
	{
		protected EntryBase()
		{
		}
	}
}
