/*
 * Binds Pagination from the $skip and $take values of the value provider. Each value is optional,
 * but a present value must parse as int and be non-negative, otherwise a model error is added
 * under that name and no result is set. With both absent, a nullable or reference target binds to
 * null. Otherwise a Pagination is built with skip defaulting to 0 and take left null.
 */
using Microsoft.AspNetCore.Mvc.ModelBinding;

namespace WellaLio.API.ModelBinding.ModelBinders;

public class PaginationModelBinder : IModelBinder
{
    private const string SkipUrlParamName = "$skip";
    private const string TakeUrlParamName = "$take";

    public Task BindModelAsync(ModelBindingContext bindingContext)
    {
        // Runs the synchronous binding on the thread pool.
        return Task.Run(() => BindModel(bindingContext));
    }

    public void BindModel(ModelBindingContext bindingContext)
    {
        if (bindingContext is null)
            throw new ArgumentNullException(nameof(bindingContext));

        var modelType = bindingContext.ModelType;

        if (modelType == typeof(Pagination) || modelType == typeof(Pagination?))
        {
            var skipValueProvider = bindingContext.ValueProvider.GetValue(SkipUrlParamName);
            var takeValueProvider = bindingContext.ValueProvider.GetValue(TakeUrlParamName);

            var hasValidSkipValue = TryParseValue(skipValueProvider, out var skip);
            var hasValidTakeValue = TryParseValue(takeValueProvider, out var take);

            if (!hasValidSkipValue)
            {
                bindingContext.ModelState.AddModelError(SkipUrlParamName, "Neplatná hodnota pre parameter $skip.");
            }
            else if (skip.HasValue && skip.Value < 0)
            {
                bindingContext.ModelState.AddModelError(SkipUrlParamName, "Hotnota parametra $skip nesmie byť záporná.");
            }

            if (!hasValidTakeValue)
            {
                bindingContext.ModelState.AddModelError(TakeUrlParamName, "Neplatná hodnota pre parameter $take.");
            }
            else if (take.HasValue && take.Value < 0)
            {
                bindingContext.ModelState.AddModelError(TakeUrlParamName, "Hotnota parametra $take nesmie byť záporná.");
            }

            // IsValid reflects the whole model state, so an error recorded elsewhere also stops
            // this binding.
            if (bindingContext.ModelState.IsValid)
            {
                // A non-nullable target with neither value falls through and binds Pagination(0,
                // null).
                if (!skip.HasValue && !take.HasValue)
                {
                    if (bindingContext.ModelMetadata.IsReferenceOrNullableType)
                    {
                        bindingContext.Result = ModelBindingResult.Success(null);
                        return;
                    }
                }

                var value = new Pagination(skip ?? 0, take);

                bindingContext.Result = ModelBindingResult.Success(value);
            }
        }
    }

    /// <summary>
    /// An absent value counts as valid and yields null, and only present, unparseable text fails.
    /// For example, "10" gives 10, "abc" fails, and a missing value gives null.
    /// </summary>
    protected virtual bool TryParseValue(ValueProviderResult value, out int? result)
    {
        result = null;

        if (value.FirstValue is not null)
        {
            var success = TryParseValue(value.FirstValue, out var actualResult);

            if (success)
                result = actualResult;

            return success;
        }

        return true;
    }

    private bool TryParseValue(string value, out int result)
    {
        return int.TryParse(value, out result);
    }
}
