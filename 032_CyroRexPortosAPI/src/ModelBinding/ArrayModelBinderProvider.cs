/*
 * Supplies an ArrayModelBinder for any array-typed model. The binder gets MVC's binder factory
 * from request services so it can bind each element with its own type's binder. Returning null for
 * other types lets the next provider try.
 */
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.Extensions.DependencyInjection;
using CyroRex.Portos.API.ModelBinding.ModelBinders;

namespace CyroRex.Portos.API.ModelBinding
{
    public class ArrayModelBinderProvider : IModelBinderProvider
    {
        public IModelBinder GetBinder(ModelBinderProviderContext context)
        {
            if (context.Metadata.ModelType.IsArray)
            {
                var modelBinderFactory = context.Services.GetRequiredService<IModelBinderFactory>();
                return new ArrayModelBinder(modelBinderFactory);
            }
            else
                return null;
        }
    }
}
