/*
 * Makes a fresh model when DeltaCollection finds no existing one to bind to.
 */
namespace CyroRex.Portos.Link.Business.Models.Synchronization
{
	public interface IFactory<T>
	{
		T Create();
	}
}
