namespace WellaLio.API.Configuration;

/// <summary>
/// Allows to filter when <see cref="IApiExtensionConfigurationChangeHandler{TOptions}"/> will be called.
/// </summary>
public interface IApiExtensionConfigurationChangeFilter<TOptions>
    where TOptions : ApiExtensionOptions
{
    string? ExtensionName { get; }

    /// <summary>
    /// Returning false suppresses the change handler for this change.
    /// </summary>
    bool Filter(TOptions oldValue, TOptions newValue, bool saved);
}
