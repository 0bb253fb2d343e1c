/*
 * Lets MVC bind action parameters and properties of type Optional<T>, so that a value absent from
 * the request can be told apart from one that was sent. The provider hands out an
 * OptionalModelBinder only for Optional<T> types. The binder resolves a regular binder for the
 * inner type and runs it against the same model name, value provider and binding source. It wraps
 * any value that binder sets in Optional<T>, and when nothing is bound the outer result is left
 * unset.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.Extensions.DependencyInjection;

namespace WellaLio.API.ModelBinding.ModelBinders
{
    internal sealed class OptionalModelBinderProvider : IModelBinderProvider
    {
        public OptionalModelBinderProvider()
        {
        }

        public IModelBinder GetBinder(ModelBinderProviderContext context)
        {
            // CanBind reads UnderlyingOrModelType, so Optional<T> wrapped in Nullable<> also
            // matches.
            if (!OptionalModelBinder.CanBind(context.Metadata))
                return null;

            var modelBinderFactory = context.Services.GetRequiredService<IModelBinderFactory>();
            var metadataProvider = context.Services.GetRequiredService<IModelMetadataProvider>();

            var modelBinder = new OptionalModelBinder(modelBinderFactory, metadataProvider);
            return modelBinder;
        }
    }

    public sealed class OptionalModelBinder : IModelBinder
    {
        private readonly IModelBinderFactory modelBinderFactory;
        private readonly IModelMetadataProvider metadataProvider;

        public OptionalModelBinder(IModelBinderFactory modelBinderFactory, IModelMetadataProvider metadataProvider)
        {
            this.modelBinderFactory = modelBinderFactory ?? throw new ArgumentNullException(nameof(modelBinderFactory));
            this.metadataProvider = metadataProvider ?? throw new ArgumentNullException(nameof(metadataProvider));
        }

        internal static bool CanBind(ModelMetadata modelMetadata)
        {
            var modelType = modelMetadata.UnderlyingOrModelType;
            var result = modelType.IsGenericType && modelType.GetGenericTypeDefinition() == typeof(Optional<>);
            return result;
        }

        public async Task BindModelAsync(ModelBindingContext bindingContext)
        {
            // Repeats the CanBind check; for any other type the binder returns without setting a
            // result.
            var optionalType = bindingContext.ModelMetadata.UnderlyingOrModelType;
            if (optionalType.IsGenericType && optionalType.GetGenericTypeDefinition() == typeof(Optional<>))
            {
                var optionalValueType = optionalType.GenericTypeArguments.First();
                // Non-nullable value types are bound as their Nullable<> form: Optional<int> binds
                // int?, Optional<int?> stays int?, and Optional<string> binds string.
                var optionalNullableValueType = optionalValueType;
                var optionalValueTypeIsNullableType = Nullable.GetUnderlyingType(optionalValueType) != null;
                if (optionalValueType.IsValueType && !optionalValueTypeIsNullableType)
                    optionalNullableValueType = typeof(Nullable<>).MakeGenericType(optionalValueType);

                var metadata = metadataProvider.GetMetadataForType(optionalNullableValueType);
                // The inner binder is built with the outer model name and binding source, so it
                // reads the same request values the Optional parameter would.
                var modelBinder = modelBinderFactory.CreateBinder(new ModelBinderFactoryContext()
                {
                    BindingInfo = new BindingInfo()
                    {
                        BinderModelName = bindingContext.ModelName,
                        BindingSource = bindingContext.BindingSource,
                    },
                    Metadata = metadata
                });

                // The child context shares the outer ModelState and ValidationState, so errors
                // added by the inner binder appear on the outer model directly.
                var subBindingContext = new DefaultModelBindingContext()
                {
                    ModelName = bindingContext.ModelName,
                    PropertyFilter = bindingContext.PropertyFilter,
                    ValueProvider = bindingContext.ValueProvider,
                    OriginalValueProvider = bindingContext.ValueProvider,
                    IsTopLevelObject = bindingContext.IsTopLevelObject,
                    BindingSource = bindingContext.BindingSource,
                    BinderModelName = bindingContext.BinderModelName,
                    ModelState = bindingContext.ModelState,
                    ModelMetadata = metadata,
                    FieldName = bindingContext.FieldName,
                    ActionContext = bindingContext.ActionContext,
                    ValidationState = bindingContext.ValidationState,
                };

                await modelBinder.BindModelAsync(subBindingContext).ConfigureAwait(false);

                var result = subBindingContext.Result;
                if (result.IsModelSet)
                {
                    // Builds Optional<T> through its two-argument constructor with true and the
                    // bound model; the model may be null when the inner type is nullable.
                    var optional = Activator.CreateInstance(optionalType, new object[] { result.IsModelSet, result.Model });
                    bindingContext.Result = ModelBindingResult.Success(optional);
                    bindingContext.ModelState.Merge(subBindingContext.ModelState);
                }
            }
        }
    }
}
