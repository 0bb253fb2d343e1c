/*
 * Supplies one model binder for exactly one model type. GetBinder returns the factory's binder
 * only when the metadata's model type equals the configured type; otherwise it returns null, so
 * MVC asks the next provider. The match is exact, so a binder registered for a value type is not
 * returned for its Nullable<> form. When a binder instance is passed, the factory returns that
 * same instance every time.
 */
using System;
using Microsoft.AspNetCore.Mvc.ModelBinding;

namespace WellaLio.API.ModelBinding
{
    public class SimpleModelBinderProvider : IModelBinderProvider
    {
        public SimpleModelBinderProvider(Type type, IModelBinder binder)
            : this(type, () => binder)
        {
            if (binder == null)
            {
                throw new ArgumentNullException(nameof(binder));
            }
        }

        public SimpleModelBinderProvider(Type type, Func<IModelBinder> factory)
        {
            Type = type ?? throw new ArgumentNullException(nameof(type));
            Factory = factory ?? throw new ArgumentNullException(nameof(factory));
        }

        protected Type Type { get; }

        protected Func<IModelBinder> Factory { get; }

        public IModelBinder GetBinder(ModelBinderProviderContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            if (context.Metadata.ModelType == Type)
            {
                return Factory();
            }
            else
            {
                return null;
            }
        }
    }
}
