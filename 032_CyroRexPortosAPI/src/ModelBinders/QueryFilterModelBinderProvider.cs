using Microsoft.AspNetCore.Mvc.ModelBinding;
using CyroRex.NData;

namespace CyroRex.Portos.API.ModelBinders
{
    /// <summary>
    /// Supplies QueryFilterModelBinder for every query filter type; other types get null, so the next provider is
    /// tried.
    /// </summary>
    internal class QueryFilterModelBinderProvider : IModelBinderProvider
    {
        public IModelBinder GetBinder(ModelBinderProviderContext context)
        {
            return typeof(IQueryFilter).IsAssignableFrom(context.Metadata.ModelType) ? new QueryFilterModelBinder() : null;
        }
    }
}
