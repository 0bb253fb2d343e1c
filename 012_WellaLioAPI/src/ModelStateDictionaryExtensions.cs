using Microsoft.AspNetCore.Mvc.ModelBinding;

namespace WellaLio.API;

public static class ModelStateDictionaryExtensions
{
    /// <summary>
    /// The error messages of each invalid entry, by its key.
    /// </summary>
    public static IDictionary<string, string[]> ToDictionary(this ModelStateDictionary modelState) =>
        modelState.Where(entry => entry.Value is { Errors.Count: > 0 })
            .ToDictionary(entry => entry.Key, entry => entry.Value!.Errors.Select(error => error.ErrorMessage).ToArray());
}
