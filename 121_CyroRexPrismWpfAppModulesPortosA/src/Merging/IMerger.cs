/*
 * Three-way merge contract: a base model plus optional local and remote versions yield one model.
 */
using CyroRex.Collections;

namespace CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Merging
{
    public interface IMerger<TModel>
    {
        TModel Merge(TModel baseModel, TModel? localModel, TModel? remoteModel);
    }
}
