/*
 * Binds the "$count" request value to a CountOptions or nullable CountOptions parameter.
 * BindModelAsync runs the synchronous BindModel on a thread-pool task. A missing or empty value
 * counts as "no value", and a value that is not a boolean adds a model-state error and leaves the
 * result unset.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using CyroRex.Portos.API.Core.Models.Queries;

namespace CyroRex.Portos.API.ModelBinders
{
    internal class CountOptionsModelBinder : IModelBinder
    {
        private const string CountUrlParamName = "$count";

        public Task BindModelAsync(ModelBindingContext bindingContext)
        {
            return Task.Run(() => BindModel(bindingContext));
        }

        public void BindModel(ModelBindingContext bindingContext)
        {
            // For any other parameter type, returning here leaves Result unset, so this binder
            // takes no part in binding it.
            bool isTargetType = bindingContext.ModelType == typeof(CountOptions)
                             || bindingContext.ModelType == typeof(CountOptions?);
            if (!isTargetType)
                return;

            bool? includeCount = null;

            var vpCount = bindingContext.ValueProvider.GetValue(CountUrlParamName);
            if (vpCount != ValueProviderResult.None)
            {
                // When the parameter is repeated, only its first value is used.
                string strCount = vpCount.FirstValue;
                if (!string.IsNullOrEmpty(strCount))
                {
                    // bool.TryParse ignores case, so "$count=True" gives true, while "$count=yes"
                    // fails and reaches the error branch.
                    if (bool.TryParse(strCount, out bool count))
                    {
                        includeCount = count;
                    }
                    else
                    {
                        bindingContext.ModelState.AddModelError(CountUrlParamName, $"Neplatná hodnota pre parameter {CountUrlParamName}.");
                        return;
                    }
                }
            }

            // With no value, a non-nullable target gets CountOptions(false), and a nullable target
            // gets the conversion of a null bool?. For example, "$count=true" gives
            // CountOptions(true) for either target.
            bindingContext.Result = (bindingContext.ModelMetadata.IsNullableValueType)
                ? ModelBindingResult.Success(includeCount.HasValue ? new CountOptions(includeCount.Value) : (CountOptions)(bool?)null)
                : ModelBindingResult.Success(new CountOptions(includeCount ?? false));
        }
    }
}
