/*
 * Binds a Pagination, or a nullable Pagination, from the $skip and $take request values. Each
 * value may be absent or empty, or else must parse as an unsigned integer. A failed value adds a
 * ModelState error under its parameter name. A result is produced only when ModelState is valid;
 * other model types are ignored and their Result stays unset.
 */
using System.Threading.Tasks;
using CyroRex.Data;
using Microsoft.AspNetCore.Mvc.ModelBinding;

namespace CyroRex.Portos.API.ModelBinders
{
    internal class PaginationModelBinder : IModelBinder
    {
        const string SkipUrlParamName = "$skip";
        const string TakeUrlParamName = "$take";

        public Task BindModelAsync(ModelBindingContext bindingContext)
        {
            // The synchronous binding runs on a thread-pool thread to satisfy the asynchronous
            // interface.
            return Task.Run(() => BindModel(bindingContext));
        }

        public void BindModel(ModelBindingContext bindingContext)
        {
            var target = bindingContext.ModelType;
            var isPaginationModel = target == typeof(Pagination) || target == typeof(Pagination?);

            if (isPaginationModel)
            {
                var skipVp = bindingContext.ValueProvider.GetValue(SkipUrlParamName);
                var takeVp = bindingContext.ValueProvider.GetValue(TakeUrlParamName);

                var skipValid = this.TryParseValue(skipVp, out var skipValue);

                if (!skipValid)
                    bindingContext.ModelState.AddModelError(SkipUrlParamName, "Neplatná hodnotá pre parameter $skip.");


                var takeValid = this.TryParseValue(takeVp, out var takeValue);

                if (!takeValid)
                    bindingContext.ModelState.AddModelError(TakeUrlParamName, "Neplatná hodnotá pre parameter $take.");

                if (skipValid && skipValue < 0)
                    bindingContext.ModelState.AddModelError(SkipUrlParamName, "Hodnota nesmie byť záporná.");

                if (takeValid && takeValue < 0)
                    bindingContext.ModelState.AddModelError(TakeUrlParamName, "Hodnota nesmie byť záporná.");

                // This is the shared ModelState, so errors already recorded for other parameters
                // also prevent a result here.
                if (bindingContext.ModelState.IsValid)
                {
                    // Example: "?$skip=20" gives skip 20 and a null take, and no parameters at all
                    // give skip 0 with a null take.
                    var result = new Pagination(skipValue ?? 0, takeValue);
                    bindingContext.Result = ModelBindingResult.Success(result);
                }
            }
        }

        /// <summary>
        /// An absent or empty value counts as valid with a null result. Text that does not parse,
        /// such as "abc" or "-5", returns false.
        /// </summary>
        protected virtual bool TryParseValue(ValueProviderResult value, out uint? result)
        {
            result = null;

            if (value != ValueProviderResult.None && !string.IsNullOrEmpty(value.FirstValue))
            {
                var firstValue = value.FirstValue;

                bool parsed = TryParseValue(firstValue, out uint intResult);

                if (parsed)
                    result = intResult;

                return parsed;
            }

            return true;
        }

        private bool TryParseValue(string value, out uint result)
        {
            // uint.TryParse rejects signs, fractions and values above uint.MaxValue.
            return uint.TryParse(value, out result);
        }
    }
}
