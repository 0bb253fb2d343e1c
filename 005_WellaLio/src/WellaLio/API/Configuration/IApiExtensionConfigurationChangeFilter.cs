/*
 * For one named extension, decides from the old options, new options and saved flag whether a
 * change passes.
 */
namespace WellaLio.API.Configuration
{
    public interface IApiExtensionConfigurationChangeFilter<TOptions>
        where TOptions : ApiExtensionOptions
    {
        string ExtensionName { get; }

        bool Filter(TOptions oldValue, TOptions newValue, bool saved);
    }
}
