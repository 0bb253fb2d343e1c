/*
 * Binds an array model from one request value in two stages. First, ArrayArgumentParser splits
 * that value into strings. Then each string is converted to the array's element type: a standalone
 * binding context is built around a one-entry SimpleValueProvider, and the binder that MVC's
 * factory creates for that type is run on it. An absent value leaves Result unset. A value the
 * parser rejects marks binding as failed. An element that cannot be converted throws.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Mvc.ModelBinding.Validation;
using System.Linq;
using CyroRex.NData.Edm.Parsers;
using System.Runtime.Serialization;
using System.Globalization;
using Microsoft.Extensions.Primitives;

namespace CyroRex.Portos.API.ModelBinding.ModelBinders
{
    public class ArrayModelBinder : IModelBinder
    {
        private readonly IModelBinderFactory modelBinderFactory;
        /// <summary>
        /// Created per binder instance and reused for every request this binder handles.
        /// </summary>
        private readonly ArrayArgumentParser arrayArgumentParser;

        public ArrayModelBinder(IModelBinderFactory modelBinderFactory)
        {
            this.arrayArgumentParser = new ArrayArgumentParser();
            this.modelBinderFactory = modelBinderFactory ?? throw new ArgumentNullException(nameof(modelBinderFactory));
        }

        public async Task BindModelAsync(ModelBindingContext bindingContext)
        {
            var vpr = bindingContext.ValueProvider.GetValue(bindingContext.ModelName);

            if (vpr != ValueProviderResult.None)
            {
                // Only the first value under the model name is parsed, so repeated parameters
                // beyond the first are ignored.
                var parsed = this.arrayArgumentParser.TryParse(vpr.FirstValue, true, out string[] values);

                if (parsed)
                {
                    var elementType = bindingContext.ModelMetadata.ElementType;

                    // The invariant culture is passed to SimpleValueProvider, so number and date
                    // text in elements is read the same way regardless of the server's culture.
                    var convertedArray = await this.ConvertAsync(values, elementType, System.Globalization.CultureInfo.InvariantCulture).ConfigureAwait(false);

                    bindingContext.Result = ModelBindingResult.Success(convertedArray);
                }
                else
                {
                    bindingContext.Result = ModelBindingResult.Failed();
                }
            }
        }

        private async Task<System.Array> ConvertAsync(string[] values, Type type, CultureInfo cultureInfo)
        {
            // Array.CreateInstance builds a typed array, such as int[] rather than object[], so
            // the result matches the parameter's type.
            var result = System.Array.CreateInstance(type, values.Length);
            for (int i = 0; i < values.Length; i++)
            {
                var value = values[i];

                var convertedValue = await this.ConvertAsync(value, type, cultureInfo).ConfigureAwait(false);

                result.SetValue(convertedValue, i);
            }

            return result;
        }

        private async Task<object> ConvertAsync(string value, Type type, CultureInfo cultureInfo)
        {
            // String elements need no conversion and skip the binding machinery.
            if (type == typeof(string))
                return value;

            // This single key ties together the value provider entry, ModelName, FieldName and the
            // ModelState lookup below. Changing one of them alone breaks the lookup.
            var modelName = "modelName";
            // A fresh ModelState per element keeps conversion errors out of the request's own
            // ModelState.
            var modelState = new ModelStateDictionary();

            // Metadata comes from EmptyModelMetadataProvider, so the element type is described
            // without any attribute-driven settings.
            var metadataProvider = new EmptyModelMetadataProvider();
            var validationState = new ValidationStateDictionary();
            var modelMetadata = metadataProvider.GetMetadataForType(type);

            var simpleValues = new SimpleValueProvider(cultureInfo) { { modelName, value } };

            var modelBindingContext = new DefaultModelBindingContext()
            {
                IsTopLevelObject = true,
                BinderModelName = modelName,
                ValidationState = validationState,
                ModelMetadata = modelMetadata,
                ModelState = modelState,
                ValueProvider = simpleValues,
                OriginalValueProvider = simpleValues,
                FieldName = modelName,
                ModelName = modelName,
            };

            var bindingInfo = new BindingInfo();
            bindingInfo.TryApplyBindingInfo(modelMetadata);
            var context = new ModelBinderFactoryContext() { BindingInfo = bindingInfo, Metadata = modelMetadata, CacheToken = null };

            var modelBinder = this.modelBinderFactory.CreateBinder(context);

            await modelBinder.BindModelAsync(modelBindingContext).ConfigureAwait(false);

            // IsModelSet is false when the element binder could not produce a value, for example
            // "abc" for an int element.
            var bound = modelBindingContext.Result.IsModelSet;

            if (bound)
            {
                return modelBindingContext.Result.Model;
            }

            var errorMessage = "Value can not be converted.";

            // When the element binder recorded errors, the first message under the fixed key
            // replaces the generic one.
            if (modelState.Count > 0)
            {
                var errorMessages = modelState[modelName].Errors.Select(i => i.ErrorMessage);
                errorMessage = errorMessages.First();
            }

            // SerializationException is not among the types ErrorResponseMessageContext maps, so
            // if it reaches GlobalExceptionHandlerMiddleware it becomes a 500 response.
            throw new SerializationException(errorMessage);
        }
    }
}
