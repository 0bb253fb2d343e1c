/*
 * Writes the partial's values onto a model and returns whether the model changed.
 */
namespace CyroRex.Portos.Link.Business.Models.Synchronization
{
	public interface IPartial<T>
	{
		bool BindTo(T model);
	}
}
