/*
 * Hands out a binder only when the model type equals one configured type exactly, so subclasses
 * and nullable wrappers do not match. The factory runs on every matching GetBinder call. The
 * instance overload wraps its binder in a lambda, so the same binder object is returned every
 * time.
 */
using Microsoft.AspNetCore.Mvc.ModelBinding;
using System;

namespace CyroRex.Portos.API.ModelBinding
{
    public class SimpleModelBinderProvider : IModelBinderProvider
    {
        public SimpleModelBinderProvider(Type type, IModelBinder binder) : this(type, () => binder)
        {
            // The chained constructor receives a non-null lambda, so the null binder is caught
            // here, after that constructor has run.
            if (binder == null)
                throw new ArgumentNullException(nameof(binder));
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
                throw new ArgumentNullException(nameof(context));

            if (context.Metadata.ModelType == Type)
                return Factory.Invoke();
            else
                return null;
        }
    }
}
