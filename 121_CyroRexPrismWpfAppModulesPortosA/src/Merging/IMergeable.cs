/*
 * Lets a model combine itself with another instance of the same type and return the result.
 */
namespace CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Merging
{
    public interface IMergeable<TModel>
    {
        public TModel Merge(TModel other);
    }
}
