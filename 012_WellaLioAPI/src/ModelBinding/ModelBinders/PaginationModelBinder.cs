/*
 * Binds a Pagination model from the $skip and $take request values. Each value is optional. A
 * non-integer or negative value adds a model error under its parameter name and leaves the result
 * unset. When both are absent, a nullable or reference model is bound to null. Otherwise a missing
 * skip defaults to 0 and a missing take stays null.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.ModelBinding;

namespace WellaLio.API.ModelBinding.ModelBinders
{
    internal class PaginationModelBinder : IModelBinder
    {
        private const string SkipUrlParamName = "$skip";
        private const string TakeUrlParamName = "$take";

        public Task BindModelAsync(ModelBindingContext bindingContext)
        {
            return Task.Run(() => BindModel(bindingContext));
        }

        public void BindModel(ModelBindingContext bindingContext)
        {
            if (bindingContext == null)
                throw new ArgumentNullException(nameof(bindingContext));

            var type = bindingContext.ModelType;
            if (type == typeof(Pagination) || type == typeof(Pagination?))
            {
                var skipValue = bindingContext.ValueProvider.GetValue(SkipUrlParamName);
                var takeValue = bindingContext.ValueProvider.GetValue(TakeUrlParamName);

                bool isValidSkip = TryParseValue(skipValue, out var skip);
                bool isValidTake = TryParseValue(takeValue, out var take);

                if (!isValidSkip)
                    bindingContext.ModelState.AddModelError(SkipUrlParamName, "Neplatná hodnota pre parameter $skip.");
                else if (skip.HasValue && skip.Value < 0)
                    bindingContext.ModelState.AddModelError(SkipUrlParamName, "Hotnota parametra $skip nesmie byť záporná.");

                if (!isValidTake)
                    bindingContext.ModelState.AddModelError(TakeUrlParamName, "Neplatná hodnota pre parameter $take.");
                else if (take.HasValue && take.Value < 0)
                    bindingContext.ModelState.AddModelError(TakeUrlParamName, "Hotnota parametra $take nesmie byť záporná.");

                // IsValid covers the whole ModelState, so a result is set only when no error is
                // recorded anywhere in it. Example: $skip=20 alone gives Pagination(20, null),
                // while $take=-5 gives an error and no result.
                if (bindingContext.ModelState.IsValid)
                {
                    if (!skip.HasValue && !take.HasValue && bindingContext.ModelMetadata.IsReferenceOrNullableType)
                    {
                        bindingContext.Result = ModelBindingResult.Success(null);
                    }
                    else
                    {
                        var pagination = new Pagination(skip ?? 0, take);
                        bindingContext.Result = ModelBindingResult.Success(pagination);
                    }
                }
            }
        }

        /// <summary>
        /// Being virtual, this lets a derived binder change how raw values are parsed.
        /// </summary>
        protected virtual bool TryParseValue(ValueProviderResult value, out int? result)
        {
            result = default;
            // Only the first value counts, so $skip=1&$skip=2 parses as 1. An absent value returns
            // true with a null result, which the caller treats as not given.
            if (value.FirstValue != null)
            {
                bool isValid = TryParseValue(value.FirstValue, out int temp);
                if (isValid)
                    result = temp;
                return isValid;
            }
            return true;
        }

        private bool TryParseValue(string value, out int result)
        {
            return int.TryParse(value, out result);
        }
    }
}
